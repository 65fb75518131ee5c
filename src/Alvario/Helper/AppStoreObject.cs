namespace Alvario.Helper
{
    /// <summary>
    /// The store the game is distributed through, by the name the Alvario services expect.
    /// </summary>
    public class AppStoreObject
    {
        public AppStoreObject(string name)
        {
            Name = name;
        }

        public string Name { get; private set; }
    }
}
