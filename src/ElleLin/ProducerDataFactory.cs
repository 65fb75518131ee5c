/*
 * Creates a ProducerData of the given type and links it to its town. It registers the data both in
 * the repository, under the town's LocationID and the type, and in the town's own list. Observers,
 * levels and inputs are set up afterwards by ProducerDataCreationService.InitData.
 */
using CalraNex;

namespace ElleLin
{
    public class ProducerDataFactory
    {
        private ProducerDatasRepository _producerDatasRepository;

        public ProducerDataFactory(ProducerDatasRepository producerDatasRepository)
        {
            _producerDatasRepository = producerDatasRepository;
        }

        public ProducerData Create(TownData townData, ProducerType producerType)
        {
            ProducerData producerData = new ProducerData(producerType);
            producerData.DataParent = townData;
            _producerDatasRepository.AddProducerData(townData.LocationID, producerType, producerData);
            townData.AddProducerData(producerData);
            return producerData;
        }
    }
}
