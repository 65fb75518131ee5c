/*
 * An advisor popup whose variant is chosen by a serialized enum. The background button, the back
 * action and the base back-key handling all close it through StartOutAnimation. GetIdentifier
 * returns the enum name, so the value 14 gives "CredentialsWrong" and each prefab variant reports
 * its own identifier.
 */
using System;
using Zenject;

namespace ElleLin
{
	public class AdvisorPopupViewModel : DoozyUIPopupViewModel
	{
		public enum ConstructionOption
		{
			Unset = 0,
			KingdomLevelDescription = 1,
			KingdomViewLocked = 2,
			NotEnoughBuldingMaterial = 3,
			NotEnoughWorkersForRetraining = 4,
			IncreaseVIPLevelForMoreUses = 5,
			NotEnoughProductionForTimeWarp = 6,
			NotEnoughWorkersForDistribution = 7,
			NotEnoughMoneyForMultiBuild = 8,
			UseInTownHall = 9,
			DragonIslandTeaser = 10,
			IslandSettingTeaser = 11,
			NoManagerInDragonBossTown = 12,
			NoManagerInTropicalSettingBossTown = 13,
			CredentialsWrong = 14,
		}

		public class Factory : PlaceholderFactory<string, AdvisorPopupViewModel> {}
		
		[UnityEngine.SerializeField] private UnityEngine.UI.Button _popupBackgroundButton;
		[UnityEngine.SerializeField] private ConstructionOption _constructionID = default;

		protected override void Start()
		{
			base.Start();
			_popupBackgroundButton.onClick.AddListener(StartOutAnimation);
		}

		protected override Action getBackAction()
		{
			return StartOutAnimation;
		}
		
		public override string GetIdentifier()
		{
			return _constructionID.ToString();
		}
	}
}
