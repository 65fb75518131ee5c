/*
 * Builds a town's production chain. For each input product of each producer, it creates a path
 * from the town's producer of that product to the consuming producer. Observers on each path keep
 * efficiencies, output distribution, path enablement and precursor checks current.
 * CreateProductionChainOf replaces the town's chain and builds all paths; CreateIncomingPathsOf
 * and CreatePath add paths for one producer to the existing chain.
 */
using System;
using System.Linq;

namespace ElleLin
{
    public class ProductionChainCreationService
    {
        private ProducerTemplateRepository _producerTemplateRepository;
        private ProductionEfficiencyService _efficiencyService;
        private ProductionChainPathService _productionChainPathService;

        public ProductionChainCreationService(
            ProducerTemplateRepository producerTemplateService,
            ProductionEfficiencyService efficiencyService,
            ProductionChainPathService productionChainPathService)
        {
            _producerTemplateRepository = producerTemplateService;
            _efficiencyService = efficiencyService;
            _productionChainPathService = productionChainPathService;
        }

        public void CreateProductionChainOf(TownData townData)
        {
            // The chain is replaced first, so the loops below read the new, empty chain through
            // each producer's DataParent.
            townData.ProductionChain = new ProductionChainData();
            var allProducers = townData.GetProducerDatas().ToList();
            foreach (ProducerData producer in allProducers)
            {
                ProductionChainData data = producer.DataParent.ProductionChain;
                createIncomingPathsOf(producer, ref data);
            }

            foreach (ProducerData producer in allProducers)
            {
                ProducerTemplate template = _producerTemplateRepository.GetTemplateOfLocation(producer.ProducerTypeID);
                // Producers with no input products have no incoming path to set their efficiency,
                // so they are given efficiency 1 directly.
                if (template.InputProducts == null || template.InputProducts.Count == 0)
                {
                    producer.SetProductionEfficiency(1f, 0);
                }
            }
            
            // After all paths exist, each one's precursor check runs once. Later changes re-run it
            // through the OutputLevel observer set in createPath.
            foreach (ProductionPathData pathData in townData.ProductionChain.GetAllPathData())
            {
                _productionChainPathService.CheckIfPrecursorsAreBuildForEndProducer(pathData);
            }
        }

        private void createPath(
            ProducerData outputProducerData,
            ProductType inputProductType,
            ProductType outputProductType,
            ref ProductionChainData data)
        {
            if (outputProducerData == null)
            {
                throw new ArgumentNullException();
            }
            
            // The supplier is the producer the town maps to the input product, as set by
            // SetProductToProducer in InitData. A town without such a producer makes path creation
            // throw.
            ProducerData startProducer = outputProducerData.DataParent.GetProducerOf(inputProductType);

            if (startProducer == null)
            {
                throw new Exception($"There is no start producer for path with consumer {(ProducerType) outputProducerData.ProducerTypeID} in town {outputProducerData.DataParent.LocationID}");
            }

            ProductionPathData path = new ProductionPathData(inputProductType, startProducer, outputProducerData);

            // Each path is registered twice: under its input and output product pair, and under
            // the input product alone.
            data.AddProductTypePairToPath(inputProductType, outputProductType, path);
            data.AddProductToPath(inputProductType, path);

            // A change in the path's total efficiency recalculates the consuming producer's
            // efficiency.
            path.addObserver(ProductionPathData.ObservableOptions.TotalEfficiency, () =>
            {
                _efficiencyService.CalculateProducerEfficiency(path.endProducer);
            });

            // The supplier's output is redistributed along its paths when its total output changes
            // or when the consumer's request for this product changes. The second key matches the
            // option InitData registers for each input product.
            path.startProducer.addObserver(ProducerData.ObservableOptions.TotalProductOutput, () =>
            {
                _efficiencyService.CalculateOutputDistributionOfProducerAlongPaths(path.startProducer);
            });

            path.endProducer.addObserver(ProducerData.ObservableOptions.InputRequestAmount + path.Product, () =>
            {
                _efficiencyService.CalculateOutputDistributionOfProducerAlongPaths(path.startProducer);
            });

            // A path is enabled only while both producers have a worker level above 0. This is
            // checked now and again whenever either worker level changes.
            checkProductPathEnabled(path);

            Action onWorkerLevelChange = () => { onProducerWorkerLevelChange(path); };
            path.startProducer.addObserver(ProducerData.ObservableOptions.WorkerLevel, onWorkerLevelChange);
            path.endProducer.addObserver(ProducerData.ObservableOptions.WorkerLevel, onWorkerLevelChange);

            if (path.startProducer != null)
            {
                Action action = () =>
                {
                    _productionChainPathService.CheckIfPrecursorsAreBuildForEndProducer(path);
                };
                // The action is stored on the path as CheckPrecursorsAction and also runs whenever
                // the supplier's output level changes.
                path.CheckPrecursorsAction = action;
                path.startProducer.addObserver(ProducerData.ObservableOptions.OutputLevel, action);
            }
        }

        public void CreateIncomingPathsOf(ProducerData producerData)
        {
            ProductionChainData data = producerData.DataParent.ProductionChain;
            createIncomingPathsOf(producerData, ref data);
        }

        private void createIncomingPathsOf(ProducerData producerData, ref ProductionChainData data)
        {
            ProducerTemplate template = _producerTemplateRepository.GetTemplateOfLocation(producerData.ProducerTypeID);
            foreach (ProductType productType in template.InputProducts)
            {
                createPath(producerData, productType, template.OutputProduct, ref data);
            }
        }

        public void CreatePath(ProducerData producerData, ProductType input)
        {
            ProducerTemplate template = _producerTemplateRepository.GetTemplateOfLocation(producerData.ProducerTypeID);
            // Input products not in the producer's template are ignored.
            if (!template.InputProducts.Contains(input)) return;
            ProductionChainData data = producerData.DataParent.ProductionChain;
            createPath(producerData, input, template.OutputProduct, ref data);
        }

        private void onProducerWorkerLevelChange(ProductionPathData path)
        {
            checkProductPathEnabled(path);
        }

        private void checkProductPathEnabled(ProductionPathData path)
        {
            path.PathEnabled = path.startProducer.WorkerLevel > 0 && path.endProducer.WorkerLevel > 0;
        }
    }
}
