/*
 * Builds and wires the game state when a scene starts. When Zenject injects its services, it
 * copies every condition asset into ConditionsData and relinks condition sets to those copies. It
 * then creates or re-initialises region, town, producer, production chain and trade road data from
 * templates, starts tutorials, routes Escape releases to the back action and arranges the video ad
 * bonus notification. Unity's Start adds the tutorial notification, computes the kingdom level,
 * resolves saved location IDs into region and town objects, loads the start and base scenes, and
 * broadcasts GameStarted. Start reads data that Construct builds, and OnDestroy destroys the
 * condition copies.
 */
using System.Collections.Generic;
using UnityEngine;
using Zenject;
using CalraNex;
using System;
using System.ComponentModel;

namespace ElleLin {

    public class BaseHandler : MonoBehaviour {

        private SceneLoadingService _sceneHandler;
        private KingdomNavigationHandler _regionNavigationHandler;
        private TownNavigationHandler _townNavigator;
        private RegionDataCreationService _regionDataCreationService;
        private TownDataCreationService _townDataCreationService;
        private ProducerDataCreationService _producerDataCreationService;
        private KingdomDataRepository _repository;
        private RegionTemplateRepository _regionTemplateRepository;
        private TownTemplateRepository _townTemplateRepository;
        private ProducerTemplateRepository _producerTemplateRepository;
        private TradeRoadCreationService _tradeRoadCreationService;
        private ProductionChainCreationService _productionChainCreationService;
        private TutorialService _tutorialService;
        private TutorialTemplateRepository _tutorialTemplateRepository;
        private NotificationDataCreationService _notificationDataCreationService;
        private MessagingService _messager;
        private ConditionInitializationService _conditionInitializer;
        /// <summary>
        /// Source list of condition assets; only their instantiated copies in _conditionsData are
        /// initialised and used by sets.
        /// </summary>
        private Conditions _activeConditions;
        private BackActionService _backActionService;
        private KeyInputHandler _keyInputHandler;
        private NotificationsDataRepository _notificationsDataRepository;
        private UnlockConditionsTemplateRepository _unlockConditionsRepository;
        private KingdomDataService _kdService;
        private TownHallService _townHallService;
        /// <summary>
        /// Holds the per-run condition copies keyed by asset name; initSets re-points set members
        /// to these entries.
        /// </summary>
        private ConditionsData _conditionsData;

        /// <summary>
        /// Scenes appended after the navigation operations in loadStartScene, so every start load
        /// includes them.
        /// </summary>
        [SerializeField]
        private List<GeneralSceneName> _baseScenes;

        /// <summary>
        /// Used only when the kingdom service reports the player was never in a town, that is on a
        /// first start.
        /// </summary>
        [SerializeField]
        private RegionName _startRegion = RegionName.GrasRegion;

        /// <summary>
        /// Location ID looked up inside the start region; if it is empty or not found, the kingdom
        /// view is loaded instead of a town.
        /// </summary>
        [SerializeField]
        private string _startTown = "GrasSettingTown1";


        #region Zenject

        [Zenject.Inject]
        public void Construct(
            SceneLoadingService sceneHandler,
            KingdomNavigationHandler regionNavigationHandler,
            KingdomDataRepository repository,
            RegionDataCreationService regionDataCreationService,
            TownDataCreationService townDataCreationSerivce,
            ProducerDataCreationService producerDataCreationService,
            TradeRoadCreationService tradeRoadCreationService,
            ProductionChainCreationService productionChainCreationService,
            RegionTemplateRepository regionTemplateRepository,
            TownTemplateRepository townTemplateRepository,
            ProducerTemplateRepository producerTemplateRepository,
            TutorialService tutorialService,
            MessagingService messager,
            ConditionInitializationService conditionInitializer,
            Conditions activeConditions,
            TownHallService townHallService,
            BackActionService backActionService,
            KeyInputHandler keyInputHandler,
            NotificationDataCreationService notificationDataCreationService,
            TownNavigationHandler townNavigator,
            NotificationsDataRepository notificationsDataRepository,
            KingdomDataService kdService,
            UnlockConditionsTemplateRepository unlockConditionsRepository,
            ConditionsData conditionsData
        ) {
            _regionDataCreationService = regionDataCreationService;
            _townDataCreationService = townDataCreationSerivce;
            _producerDataCreationService = producerDataCreationService;
            _tradeRoadCreationService = tradeRoadCreationService;
            _productionChainCreationService = productionChainCreationService;

            _sceneHandler = sceneHandler;
            _regionNavigationHandler = regionNavigationHandler;
            _repository = repository;
            _regionTemplateRepository = regionTemplateRepository;
            _townTemplateRepository = townTemplateRepository;
            _producerTemplateRepository = producerTemplateRepository;
            _tutorialService = tutorialService;
            _messager = messager;
            _conditionInitializer = conditionInitializer;
            _activeConditions = activeConditions;
            _townHallService = townHallService;

            _backActionService = backActionService;
            _keyInputHandler = keyInputHandler;
            _notificationDataCreationService = notificationDataCreationService;

            _townNavigator = townNavigator;

            _notificationsDataRepository = notificationsDataRepository;
            _kdService = kdService;
            _unlockConditionsRepository = unlockConditionsRepository;
            _conditionsData = conditionsData;

            // Conditions are copied and linked before any region or town data is built; the copies
            // live until OnDestroy.
            initConditions();
            initRegions();

            _tutorialService.InitTutorials();

            // Each Escape release reported by KeyInputHandler is passed on to BackActionService
            // through checkBackAction.
            _keyInputHandler.OnKeyUp += checkBackAction;

            initVideoAdProductionBonusNotification();
        }

        #endregion Zenject

        /// <summary>
        /// Subclasses that override this must call the base method, or the instantiated condition
        /// copies are never destroyed.
        /// </summary>
        protected virtual void OnDestroy()
        {
            cleanConditions();
        }

        #region startup
        /// <summary>
        /// An ID of 0 means no saved region: it returns false and leaves LastRegion as it is; Start
        /// ignores the result.
        /// </summary>
        private bool setLastRegionData(LoadedScenesData _loadedScenesData)
        {
            if (_loadedScenesData.LastRegionLocationID == 0)
            {
                return false;
            }

            _loadedScenesData.LastRegion = _repository.Data.GetRegionDataOfType(_loadedScenesData.LastRegionLocationID);
            return true;
        }

        /// <summary>
        /// Skips when there is no saved town ID or the town is already resolved. It also skips when
        /// LastRegion is null, because the town is looked up through the region, so this must run
        /// after setLastRegionData.
        /// </summary>
        private bool setLastTownData(LoadedScenesData _loadedScenesData)
        {
            if (string.IsNullOrEmpty(_loadedScenesData.LastTownLocationID) || _loadedScenesData.LastTownData != null)
            {
                return false;
            }

            if (_loadedScenesData.LastRegion == null)
            {
                return false;
            }

            _loadedScenesData.LastTownData = _loadedScenesData.LastRegion.GetTownDataOfLocation(_loadedScenesData.LastTownLocationID);
            return true;
        }

        /// <summary>
        /// Same rule as setLastRegionData: ID 0 leaves CurrentRegion untouched.
        /// </summary>
        private bool setCurrentRegionData(LoadedScenesData _loadedScenesData)
        {
            if (_loadedScenesData.CurrentRegionLocationID == 0)
            {
                return false;
            }

            _loadedScenesData.CurrentRegion = _repository.Data.GetRegionDataOfType(_loadedScenesData.CurrentRegionLocationID);
            return true;
        }

        /// <summary>
        /// Needs CurrentRegion from setCurrentRegionData; for example a saved town ID with an
        /// unresolved region returns false and CurrentTown stays null.
        /// </summary>
        private bool setCurrentTownData(LoadedScenesData _loadedScenesData)
        {
            if (string.IsNullOrEmpty(_loadedScenesData.CurrentTownLocationID) || _loadedScenesData.CurrentTown != null)
            {
                return false;
            }
            if (_loadedScenesData.CurrentRegion == null)
            {
                return false;
            }

            _loadedScenesData.CurrentTown = _loadedScenesData.CurrentRegion.GetTownDataOfLocation(_loadedScenesData.CurrentTownLocationID);
            return true;
        }

        /// <summary>
        /// Each region setter runs before its town setter because towns are found through their
        /// region object. All four run before loadStartScene, which reads CurrentRegion and
        /// CurrentTown through getStartLoadingOperations.
        /// </summary>
        public void Start()
        {
            initTutorialNotification();
            _kdService.CalculateKingdomLevel();

            setLastRegionData(_repository.Data.LoadedScenesData);
            setLastTownData(_repository.Data.LoadedScenesData);
            setCurrentRegionData(_repository.Data.LoadedScenesData);
            setCurrentTownData(_repository.Data.LoadedScenesData);

            loadStartScene();

            _messager.Broadcast(GeneralEvents.GameStarted.ToString());
        }

        /// <summary>
        /// Picks the first view from three cases. Never in a town: the configured start region and
        /// town. In a region but not a town: the current region with no town. Otherwise: the
        /// current town and its parent region. Only lastTown decides the result. A null town, as in
        /// the region case or when the start town is not found, gives the kingdom navigation
        /// operations; otherwise the town navigation operations for that town are returned.
        /// </summary>
        private List<SceneLoadingOperation> getStartLoadingOperations()
        {
            KingdomData data = _repository.Data;
            RegionData lastRegion = null;
            TownData lastTown = null;

            if (!_kdService.WasInTown)
            {
                lastRegion = data.GetRegionDataOfType(_startRegion);
                if (lastRegion != null && !string.IsNullOrEmpty(_startTown))
                {
                    lastTown = lastRegion.GetTownDataOfLocation(_startTown);
                }
            }
            else if (_kdService.IsInRegion && !_kdService.IsInTown)
            {
                lastRegion = data.LoadedScenesData.CurrentRegion;
            }
            else
            {
                // This branch reads CurrentTown, which setCurrentTownData resolved in Start just
                // before.
                lastRegion = data.LoadedScenesData.CurrentTown.DataParent;
                lastTown = data.LoadedScenesData.CurrentTown;
            }

            var result =
                lastTown == null
                ? _regionNavigationHandler.GetNavigateToKingdomOperations()
                : _townNavigator.GetNavigateToTownOperations(lastTown);

            return result;
        }

        /// <summary>
        /// The list from the navigation handler is extended in place with one operation per base
        /// scene, and the combined list goes to ChangeScenes in one call.
        /// </summary>
        private void loadStartScene()
        {
            var operations = getStartLoadingOperations();

            foreach (var baseScene in _baseScenes)
            {
                operations.Add(new SceneLoadingOperation(baseScene.ToString(), true, null));
            }

            _sceneHandler.ChangeScenes(operations);
        }
        #endregion

        #region Conditions
        /// <summary>
        /// Every copy must exist before initSets runs, because sets look their members up by name
        /// in the copied dictionary.
        /// </summary>
        private void initConditions()
        {
            initConditionsData();

            foreach (var condition in _conditionsData.Conditions.Values)
            {
                _conditionInitializer.InitCondition(condition);
            }

            initSets();
        }

        /// <summary>
        /// Set assets still reference the original condition assets. Each member is replaced by the
        /// copy with the same name, so a set evaluates the copies that InitCondition prepared. A
        /// member name missing from the dictionary throws KeyNotFoundException. Both branches do
        /// the same work and differ only in the cast.
        /// </summary>
        private void initSets()
        {
            foreach (var condition in _conditionsData.Conditions.Values)
            {
                if (condition is ConditionSet || condition is OrConditionSet)
                {
                    List<Condition> localConditionList = new List<Condition>();

                    if (condition is ConditionSet)
                    {
                        ConditionSet set = (ConditionSet) condition;

                        foreach (var setCondition in set.Set)
                        {
                            localConditionList.Add(_conditionsData.Conditions[setCondition.name]);
                        }

                        set.SetSet(localConditionList);
                    }
                    else if(condition is OrConditionSet)
                    {
                        OrConditionSet set = (OrConditionSet)condition;

                        foreach (var setCondition in set.Set)
                        {
                            localConditionList.Add(_conditionsData.Conditions[setCondition.name]);
                        }

                        set.SetSet(localConditionList);
                    }
                }
            }
        }

        /// <summary>
        /// Condition names must be unique: the first asset with a name is copied and any later one
        /// is logged and skipped. Names already in the dictionary from earlier also trigger the
        /// warning. Instantiate gives each entry its own Unity object, so runtime state does not
        /// change the asset.
        /// </summary>
        private void initConditionsData()
        {
            foreach (var condition in _activeConditions.ConditionList)
            {
                if (_conditionsData.Conditions.ContainsKey(condition.name))
                {
                    Debug.LogWarning(string.Format("There are multiple conditions with name {0}", condition.name));
                    continue;
                }
                
                _conditionsData.Conditions.Add(condition.name, Instantiate(condition));
            }
        }

        /// <summary>
        /// Destroys each instantiated copy; the original assets in _activeConditions are not
        /// touched.
        /// </summary>
        private void cleanConditions()
        {
            foreach (var condition in _conditionsData.Conditions.Values)
            {
                Destroy(condition);
            }
        }
        #endregion

        #region Regions
        /// <summary>
        /// Walks every RegionName except None; a region with no template is skipped. Saved data is
        /// re-initialised and missing data is created, so old saves gain regions added later. Trade
        /// roads are handled only after all regions' towns exist, because checkTradeRoads iterates
        /// every town.
        /// </summary>
        private void initRegions()
        {
            foreach (RegionName regionName in Enum.GetValues(typeof(RegionName)))
            {
                if (regionName == RegionName.None)
                {
                    continue;
                }

                RegionTemplate template = _regionTemplateRepository.GetTemplateOfType(regionName);

                if (template != null)
                {
                    RegionData data = _repository.Data.GetRegionDataOfType(regionName);

                    if (data == null)
                    {
                        data = _regionDataCreationService.Create(_repository.Data, regionName);
                    }
                    else
                    {
                        _regionDataCreationService.InitData(_repository.Data, data);
                    }

                    List<TownData> towns = initTownsOfRegion(data);
                    initTownComfortFunctions(towns);
                }
            }

            createTradeRoadDatas();
        }

        /// <summary>
        /// Creates the notification at start only if a key tutorial is already active; later
        /// changes go through handleActiveKeyTutorialChange.
        /// </summary>
        private void initTutorialNotification()
        {
            if (_repository.Data.TutorialsData.CurrentKeyTutorial != null)
            {
                _repository.Data.TutorialsData.NotifictionData = _notificationDataCreationService.CreateTutorialNotificationData();
                _notificationsDataRepository.Data.AddDisplayRequestedNotification(_repository.Data.TutorialsData.NotifictionData);
            }

            _repository.Data.TutorialsData.PropertyChanged += handleActiveKeyTutorialChange;
        }

        /// <summary>
        /// With no unlock condition, or one already fulfilled, the notification is added at once.
        /// Otherwise a callback waits for the condition to become fulfilled.
        /// </summary>
        private void initVideoAdProductionBonusNotification()
        {
            Condition unlockCondition = _unlockConditionsRepository.GetUnlockConditionByUnlockConditionType(UnlockConditionType.VideoAdProductionBonusNotification);

            if (unlockCondition == null || unlockCondition.ConditionFulfilled)
            {
                addVideoAdPropductionBonusNotificationData();
            }
            else
            {
                // Declared as null first so the lambda can capture its own variable and later pass
                // itself for unsubscribing.
                Action callback = null;

                callback = () => onVideoAdProductionBonusUnlockConditionChange(callback, unlockCondition);

                unlockCondition.OnConditionFulfilledChange += callback;
            }
        }

        /// <summary>
        /// Changes that leave the condition unfulfilled are ignored. The first fulfilled change
        /// unsubscribes before adding, so the notification is added once.
        /// </summary>
        private void onVideoAdProductionBonusUnlockConditionChange(Action callback, Condition condition)
        {
            if (!condition.ConditionFulfilled)
            {
                return;
            }

            condition.OnConditionFulfilledChange -= callback;
            addVideoAdPropductionBonusNotificationData();
        }

        private void addVideoAdPropductionBonusNotificationData()
        {
            _notificationsDataRepository.Data.AddDisplayRequestedNotification(_notificationDataCreationService.CreateVideoAdProductionBonusNotificationData());
        }

        /// <summary>
        /// The exact type check ignores senders of any other type, including subclasses of
        /// TutorialsData. A cleared tutorial removes the notification and nulls it. A new tutorial
        /// with no notification creates one. A switch between two tutorials keeps the existing
        /// notification.
        /// </summary>
        private void handleActiveKeyTutorialChange(object obj, PropertyChangedEventArgs args)
        {
            if (obj.GetType() != typeof(TutorialsData))
            {
                return;
            }

            TutorialsData tutorialsData = (TutorialsData)obj;

            if (args.PropertyName != TutorialsData.ObservableOptions.CurrentKeyTutorialChanged)
            {
                return;
            }

            if (tutorialsData.CurrentKeyTutorial == null)
            {
                _notificationsDataRepository.Data.RemoveDisplayRequestedNotification(_repository.Data.TutorialsData.NotifictionData);
                _repository.Data.TutorialsData.NotifictionData = null;
            }
            else if (_repository.Data.TutorialsData.NotifictionData == null)
            {
                _repository.Data.TutorialsData.NotifictionData = _notificationDataCreationService.CreateTutorialNotificationData();
                _notificationsDataRepository.Data.AddDisplayRequestedNotification(_repository.Data.TutorialsData.NotifictionData);
            }
        }

        /// <summary>
        /// Towns follow the order of the template's location IDs. Producers are set up before the
        /// production chain because checkProductionPaths walks the town's producer data. The region
        /// template is not null here because initRegions checked it.
        /// </summary>
        private List<TownData> initTownsOfRegion(RegionData regionData)
        {
            var result = new List<TownData>();
            RegionTemplate template = _regionTemplateRepository.GetTemplateOfType(regionData.RegionID);

            foreach (string locationID in template.TownLocationIDs)
            {
                TownData data = regionData.GetTownDataOfLocation(locationID);

                if (data == null)
                {
                    data = _townDataCreationService.Create(regionData, locationID);
                }
                else
                {
                    _townDataCreationService.InitData(regionData, data);
                }

                initProducersOfTown(data);
                initProductionChain(data);
                result.Add(data);
            }

            return result;
        }

        /// <summary>
        /// Same pattern as the towns: one producer per layout producer type, created if missing or
        /// re-initialised from save.
        /// </summary>
        private void initProducersOfTown(TownData townData)
        {
            TownTemplate template = _townTemplateRepository.GetTemplateOfLocation(townData.LocationID);

            foreach (ProducerType type in template.LayoutTemplate.ProducerTypes)
            {
                ProducerData data = townData.GetProducerDataOfLocation(type);

                if (data == null)
                {
                    data = _producerDataCreationService.Create(townData, type);
                }
                else
                {
                    _producerDataCreationService.InitData(townData, data);
                }
            }
        }

        /// <summary>
        /// A missing network is built whole. A saved network only gets the roads that the current
        /// templates list and the save lacks.
        /// </summary>
        private void createTradeRoadDatas()
        {
            if (_repository.Data.TradeNetwork == null)
            {
                _tradeRoadCreationService.CreateTradeNetwork();
            }
            else
            {
                checkTradeRoads();
            }
        }

        /// <summary>
        /// For each town, every trade partner from its template is looked up by the pair (town
        /// location, partner ID); only pairs with no road get CreateRoad.
        /// </summary>
        private void checkTradeRoads()
        {
            foreach (TownData townData in _repository.Data.GetTownDatas())
            {
                TownTemplate template = _townTemplateRepository.GetTemplateOfLocation(townData.LocationID);

                foreach (var partnerID in template.TradePartners.PartnerIDs)
                {
                    if (_repository.Data.TradeNetwork.GetRoad(townData.LocationID, partnerID) != null)
                    {
                        continue;
                    }
                    _tradeRoadCreationService.CreateRoad(townData, partnerID);
                }
            }
        }

        /// <summary>
        /// A new town gets a full chain. A saved chain only gains paths missing for the current
        /// producer templates.
        /// </summary>
        private void initProductionChain(TownData townData)
        {
            if (townData.ProductionChain == null)
            {
                _productionChainCreationService.CreateProductionChainOf(townData);
            }
            else
            {
                checkProductionPaths(townData);
            }
        }

        /// <summary>
        /// For each producer, every input product needs a path to that producer's output product.
        /// For example, a template with two inputs and one existing path gets one CreatePath call.
        /// </summary>
        private void checkProductionPaths(TownData townData)
        {
            foreach (ProducerData data in townData.GetProducerDatas())
            {
                ProducerTemplate template = _producerTemplateRepository.GetTemplateOfLocation((ProducerType)data.ProducerTypeID);

                foreach (ProductType inputProduct in template.InputProducts)
                {
                    if (townData.ProductionChain.GetPath(inputProduct, template.OutputProduct) != null)
                    {
                        continue;
                    }
                    _productionChainCreationService.CreatePath(data, inputProduct);
                }
            }
        }

        /// <summary>
        /// Runs for the towns of one region right after they are built, so the town hall check sees
        /// complete town data.
        /// </summary>
        private void initTownComfortFunctions(List<TownData> townDatas)
        {
            foreach (TownData townData in townDatas)
            {
                _townHallService.CheckTownHallUnlocked(townData);
            }
        }
        #endregion

        #region input
        private void checkBackAction(KeyCode code)
        {
            _backActionService.CheckBackActionOnKeyUp(code);
        }
        #endregion
    }
}
