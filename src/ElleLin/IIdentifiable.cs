namespace ElleLin
{
    /// <summary>
    /// Something found by a string id, e.g. a prefab in an IdentifiablePrefabCollection.
    /// </summary>
    public interface IIdentifiable
    {
        string GetIdentifier();
    }
}
