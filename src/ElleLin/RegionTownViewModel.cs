/*
 * Owns one town location on the region map and picks which of four token views represents it:
 * built, under construction, reachable empty space or unreachable empty space. Start fetches the
 * TownData from the region, hands it to every token, hides them all instantly and shows the chosen
 * one. It then watches build-state changes of this town and of the towns at the end of its output
 * trade roads, and picks the token again, with animation, when they change. Each frame it records
 * the current token's screen position under a key that level-up particles use as their start
 * point.
 */
namespace ElleLin {
	using System;
	using System.ComponentModel;
	using UnityEngine;
	using Zenject;

	public class RegionTownViewModel : MonoBehaviour {
		[SerializeField] private RegionName _regionName;
		[SerializeField] private string _locationID;

		[SerializeField] private TownTokenViewModel _unreachableTownBuildingSpace;
		[SerializeField] private TownTokenViewModel _reachableTownBuildingSpace;
		[SerializeField] private TownTokenViewModel _townUnderConstruction;
		[SerializeField] private TownTokenViewModel _townBuilt;

		[SerializeField] private UIParticleAnimationTemplate _particles;

		private TownTokenViewModel _currentToken;
		private TownData _townData;

		private RegionData _regionData;
		private RegionTemplateRepository _regionTemplates;

		public event Action OnTownDataLoaded;

		public RegionName RegionName {
			get { return this._regionName; }
		}

		public TownData TownData {
			get { return _townData; }
		}


		private Action _townDataChangedObserver;
		private RegionTownViewModelBlockableService _townBlockableService;
		private RegionTownsService _regionTownService;

		//animations
		private UIParticleAnimationDataCreationService _particleAnimationDataCreator;
		private UIParticleAnimationsDataRepository _uIParticleAnimationsDataRepository;

		private ScreenPositionsRepository _screenPositionsRepository;

		[Inject]
		private void Construct(KingdomDataRepository kingdomDataRepository, RegionTemplateRepository regionTemplates, RegionTownViewModelBlockableService townBlockableService, RegionTownsService regionTownService, UIParticleAnimationDataCreationService particleAnimationDataCreator, UIParticleAnimationsDataRepository uIParticleAnimationsDataRepository, ScreenPositionsRepository screenPositionsRepository) {
			// Uses the serialized _regionName to pick the region data this town belongs to.
			this._regionData = kingdomDataRepository.Data.GetRegionDataOfType(this._regionName);
			this._regionTemplates = regionTemplates;
			this._townBlockableService = townBlockableService;
			this._regionTownService = regionTownService;
			this._particleAnimationDataCreator = particleAnimationDataCreator;
			this._uIParticleAnimationsDataRepository = uIParticleAnimationsDataRepository;
			this._screenPositionsRepository = screenPositionsRepository;
		}

		public void Start() {
			this._townData = this._regionData.GetTownDataOfLocation(this._locationID);
			// Listeners that subscribed before this Start, such as LocalizeRegionTownName, get the
			// data now; later ones read TownData directly.
			if (OnTownDataLoaded != null) {
				this.OnTownDataLoaded();
			}
			this._townBlockableService.AddBlockableIDsForTown(this._townData);

			// Every token receives the data and starts hidden with no animation, so only the token
			// chosen next becomes visible.
			this._reachableTownBuildingSpace.SetTownData(this._townData);
			this._reachableTownBuildingSpace.Hide(true);
			this._unreachableTownBuildingSpace.SetTownData(this._townData);
			this._unreachableTownBuildingSpace.Hide(true);
			this._townUnderConstruction.SetTownData(this._townData);
			this._townUnderConstruction.Hide(true);
			this._townBuilt.SetTownData(this._townData);
			this._townBuilt.Hide(true);

			// _currentToken is still null here, so nothing is hidden and the chosen token appears
			// instantly.
			this.chooseActiveToken(true);
			this.initObserver();

			// Joins ScreenPositionKey.RegionTown and the location ID with an underscore, which is
			// the same key spawnBuildingMaterialParticle gives as the particle start; Update uses
			// it only after Start has finished.
			this._positionKey = string.Format("{0}_{1}", ScreenPositionKey.RegionTown, this._locationID);
		}

		private void initObserver() {
			this._townData.TownBuildData.PropertyChanged += this.chooseActiveTokenWithAnimations;
			// A town reached by an output road that starts or finishes building can change the
			// result of HasTownBuildingSpaceBuiltNeighbors, so its build data is watched too.
			foreach (TradeRoadData roadData in this._townData.DataParent.ParentData.TradeNetwork.GetOutputRoads(this._townData.LocationID)) {
				roadData.EndTown.TownBuildData.PropertyChanged += this.chooseActiveTokenWithAnimations;
			}
			this._townData.addObserver(TownData.ObservableOptions.TownLevel, this.spawnBuildingMaterialParticle);
		}

		private void removeObserver() {
			this._townData.TownBuildData.PropertyChanged -= this.chooseActiveTokenWithAnimations;
			foreach (TradeRoadData roadData in this._townData.DataParent.ParentData.TradeNetwork.GetOutputRoads(this._townData.LocationID)) {
				roadData.EndTown.TownBuildData.PropertyChanged -= this.chooseActiveTokenWithAnimations;
			}
			this._townData.removeObserver(TownData.ObservableOptions.TownLevel, this.spawnBuildingMaterialParticle);
		}

		//-----------------------------------------------------------------------

		public void OnDestroy() {
			this.removeObserver();
			this._townBlockableService.RemoveBlockableIDsForTown(this._townData);
		}

		//-----------------------------------------------------------------------

		public void Update() {
			if (Camera.main != null) {
				// Skipped while there is no main camera; refreshing every frame keeps the stored
				// position on the token's current screen spot.
				this._screenPositionsRepository.AddPosition(this._positionKey, Camera.main.WorldToScreenPoint(this._currentToken.transform.position), this.transform.position);
			}
		}

		private void spawnBuildingMaterialParticle() {

			// Level changes to 0 or below spawn no particle.
			if (this._townData.Level <= 0) {
				return;
			}

			UIParticleAnimationData data = this._particleAnimationDataCreator.Create(this._particles, 1f, UIParticleType.WorldParticle, string.Format("{0}_{1}", ScreenPositionKey.RegionTown, this._townData.LocationID), this._particles.EndPositionToString());

			this._uIParticleAnimationsDataRepository.AnimationsData.PushAnimationData(data);
		}

		public string LocationID {
			get {
				return this._locationID;
			}
		}
		private string _positionKey;

		private void chooseActiveTokenWithAnimations(object obj, PropertyChangedEventArgs args) {
			// Only the start or the completion of building changes which token fits, so other
			// property changes are ignored.
			if (args.PropertyName != TownBuildData.ObservableOptions.BuildingStarted && args.PropertyName != TownBuildData.ObservableOptions.Built) {
				return;
			}
			this.chooseActiveToken(false);
		}

		private void chooseActiveTokenWithAnimations() {
			this.chooseActiveToken(false);
		}

		private void chooseActiveToken(bool immediately = false) {
			RegionTemplate regionTemplate = this._regionTemplates.GetTemplateOfType(this._townData.DataParent.RegionID);

			// Checked in priority order: built, then under construction, then reachable if a
			// neighbour is built or this is the region's first town, and otherwise unreachable.
			if (this._townData.TownBuildData.Built) {
				this.setCurrentToken(this._townBuilt, immediately);
			} else if (this._townData.TownBuildData.BuildingStarted) {
				this.setCurrentToken(this._townUnderConstruction, immediately);
			} else if (this._regionTownService.HasTownBuildingSpaceBuiltNeighbors(this._townData) || regionTemplate.FirstTownID == this._townData.LocationID) {
				this.setCurrentToken(this._reachableTownBuildingSpace, immediately);
			} else {
				this.setCurrentToken(this._unreachableTownBuildingSpace, immediately);
			}
		}

		private void setCurrentToken(TownTokenViewModel newToken, bool immediately = false) {
			// Picking the same token again does nothing, so repeated notifications do not replay
			// the show animations.
			if (this._currentToken == newToken) {
				return;
			}

			if (this._currentToken != null) {
				this._currentToken.Hide(immediately);
			}
			this._currentToken = newToken;
			this._currentToken.Show(immediately);
		}
	}
}
