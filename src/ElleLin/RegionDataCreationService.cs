/*
 * Creates region data through the factory and then keeps its town count current. InitData
 * subscribes to the parent kingdom's level, so each level change recalculates the region's number
 * of towns, and it also calculates the count once right away. Each call to InitData adds another
 * observer.
 */
namespace ElleLin
{
    public class RegionDataCreationService
    {
        RegionDataFactory _factory;
        private RegionTownsService _regionTownService;

        public RegionDataCreationService(RegionDataFactory factory, RegionTownsService regionTownService)
        {
            _factory = factory;
            _regionTownService = regionTownService;
        }

        public RegionData Create(KingdomData parent, RegionName regionContent)
        {
            RegionData regionData = _factory.Create(parent, regionContent);
            InitData(parent, regionData);
            return regionData;
        }

        public void InitData(KingdomData parent, RegionData data)
        {
            data.ParentData = parent;

            parent.addObserver(KingdomData.ObservableOptions.Level, () => { _regionTownService.CalculateCurrentNumberOfTowns(data); });
            _regionTownService.CalculateCurrentNumberOfTowns(data); // calculates once on creation
        }
    }
}
