namespace Teldator.Backend
{
	/// <summary>
	/// Gives the route a request goes to.
	/// </summary>
	public interface IRouter
	{
		string Route { get; }
	}
}
