/*
 * Subscribes to town level changes through its base class but ignores them: both hooks are empty.
 */
namespace ElleLin
{
	public class BuildingClutterObjectViewModel : TownClutterObjectViewModel
	{
		public override void InitViewModelForTownLevel(int townLevel)
		{
		}

		public override void OnTownLevelChange(int level)
		{
		}
	}
}
