/*
 * Declares the base contract for trackable items, which expose only a read-only name.
 */
namespace Alvario.Modules.Tracking
{
	public interface ITrackable
	{
		string Name { get; }
	}
}
