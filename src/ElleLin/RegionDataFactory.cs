/*
 * Creates a region's data, links it to its kingdom in both directions, and registers it in the
 * region repository keyed by the integer value of the region name.
 */
namespace ElleLin
{
    public class RegionDataFactory
    {
        RegionDatasRepository _regionDatasRepository;

        public RegionDataFactory(RegionDatasRepository regionDatasRepository)
        {
            _regionDatasRepository = regionDatasRepository;
        }

        public RegionData Create(KingdomData parent, RegionName content)
        {
            RegionData instance = new RegionData(content);
            instance.ParentData = parent;
            parent.AddRegionData(instance);

            _regionDatasRepository.Data.Add((int)content, instance);

            return instance;
        }
    }
}
