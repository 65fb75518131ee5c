/*
 * Answers graph questions about a town's production chain, where each path carries one product
 * from a start producer to an end producer. Producer templates say which products a producer
 * consumes and which product it outputs, and the chain is searched by product. The service finds
 * precursors, successors and end producers, and sets the flags that show paths permanently or mark
 * whether an end producer's suppliers are built.
 */
using System.Collections.Generic;
using Zenject;

namespace ElleLin
{
    public class ProductionChainPathService
    {
        TownTemplateRepository _townTemplateRepository;
        ProducerTemplateRepository _producerTemplateRepository;

        public ProductionChainPathService()
        {
        }

        [Inject]
        void Construct( TownTemplateRepository townTemplateRepository
                      , ProducerTemplateRepository producerTemplateRepository
                      )
        {
            _townTemplateRepository = townTemplateRepository;
            _producerTemplateRepository = producerTemplateRepository;
        }

        /// <summary>
        /// Looks through the paths of each input product and keeps those that end at this producer,
        /// collecting their start producers. A product with no paths is treated as an empty list.
        /// </summary>
        public List<ProducerData> GetProducerPrecursorsInProductionChain(ProducerData producerData)
        {
            ProducerTemplate producerTemplate = _producerTemplateRepository.GetTemplateOfLocation(producerData.ProducerTypeID);
            List<ProducerData> precursors = new List<ProducerData>();

            if(producerTemplate.InputProducts.Count > 0)
            {
                foreach(ProductType inputProduct in producerTemplate.InputProducts)
                {
                    foreach(ProductionPathData path in producerData.DataParent.ProductionChain.GetPathsOf(inputProduct) ?? new List<ProductionPathData>())
                    {
                        if(path.endProducer == producerData)
                        {
                            precursors.Add(path.startProducer);
                        }
                    }
                }
            }

            return precursors;
        }

        /// <summary>
        /// Collects the end producers of paths that carry this producer's output and start at this
        /// producer.
        /// </summary>
        public List<ProducerData> GetProducerSuccessorsInProductionChain(ProducerData producerData)
        {
            ProducerTemplate producerTemplate = _producerTemplateRepository.GetTemplateOfLocation(producerData.ProducerTypeID);
            List<ProducerData> successors = new List<ProducerData>();
            var pathsOfOutputProduct = producerData.DataParent.ProductionChain.GetPathsOf(producerTemplate.OutputProduct);

            if (pathsOfOutputProduct != null && pathsOfOutputProduct.Count > 0)
            {
                foreach (ProductionPathData path in producerData.DataParent.ProductionChain.GetPathsOf(producerTemplate.OutputProduct))
                {
                    if (path.startProducer == producerData)
                    {
                        successors.Add(path.endProducer);
                    }
                }
            }

            return successors;
        }

        /// <summary>
        /// An end producer is a producer present in the town whose output product has no paths, so
        /// nothing in the chain consumes it. Layout slots without a producer are skipped.
        /// </summary>
        public List<ProducerData> GetTownEndProducers(TownData townData)
        {

            List<ProducerData> endProducers = new List<ProducerData>();
            TownTemplate townTemplate = _townTemplateRepository.GetTemplateOfLocation(townData.LocationID);

            foreach (ProducerType producerType in townTemplate.LayoutTemplate.ProducerTypes)
            {
                ProducerData producerData = townData.GetProducerDataOfLocation(producerType);

                if (producerData != null)
                {
                    ProducerTemplate producerTemplate = _producerTemplateRepository.GetTemplateOfLocation(producerData.ProducerTypeID); List<ProductionPathData> pathData = townData.ProductionChain.GetPathsOf(producerTemplate.OutputProduct);
                    if (pathData == null || pathData.Count == 0)
                    {
                        endProducers.Add(producerData);
                    }
                }
            }
            return endProducers;
        }

        /// <summary>
        /// Clears the permanent-visibility flag on every path in the town, for example before
        /// highlighting another producer's paths.
        /// </summary>
        public void ResetPathVisibility(TownData townData)
        {
            foreach(ProductionPathData path in townData.ProductionChain.GetAllPathData())
            {
                path.IsPermanentlyVisible = false;
            }
        }

        /// <summary>
        /// Marks every incoming and outgoing path of the producer as permanently visible. Entries
        /// looked up by product pair can be null and are skipped.
        /// </summary>
        public void ShowProductionPathsOf(ProducerData producerData)
        {
            List<ProductionPathData> paths = getAllPathsOf(producerData);

            foreach(ProductionPathData path in paths)
            {
                if (path == null) continue;
                path.IsPermanentlyVisible = true;
            }
        }

        private List<ProductionPathData> getAllPathsOf(ProducerData producerData)
        {
            var input = getInputPathsOf(producerData);
            var output = getOutputPathsOf(producerData);

            if (input == null && output == null) return null;

            List<ProductionPathData> allPathsOf = new List<ProductionPathData>();
            if (input != null) allPathsOf.AddRange(input);
            if (output != null) allPathsOf.AddRange(output);
            return allPathsOf;
        }

        /// <summary>
        /// Looks up one path per input product by the pair of input product and this producer's
        /// output product. A pair with no path adds a null entry.
        /// </summary>
        private List<ProductionPathData> getInputPathsOf(ProducerData producerData)
        {
            ProducerTemplate producerTemplate = _producerTemplateRepository.GetTemplateOfLocation(producerData.ProducerTypeID);
            List<ProductionPathData> inputPaths = new List<ProductionPathData>();

            foreach(ProductType product in producerTemplate.InputProducts)
            {
                inputPaths.Add(producerData.DataParent.ProductionChain.GetPath(product, producerTemplate.OutputProduct));
            }
            return inputPaths;
        }

        private List<ProductionPathData> getOutputPathsOf(ProducerData producerData)
        {
            ProducerTemplate producerTemplate = _producerTemplateRepository.GetTemplateOfLocation(producerData.ProducerTypeID);
            return producerData.DataParent.ProductionChain.GetPathsOf(producerTemplate.OutputProduct);
        }

        /// <summary>
        /// Sets PrecursorProducersAreBuilt to false as soon as any input path into the end producer
        /// starts at a producer whose output level is zero or below. Otherwise the flag is true,
        /// and that includes end producers with no inputs.
        /// </summary>
        public void CheckIfPrecursorsAreBuildForEndProducer(ProductionPathData path)
        {
            ProducerData startProducer = path.startProducer;
            ProducerData endProducer = path.endProducer;
            ProducerTemplate template = _producerTemplateRepository.GetTemplateOfLocation(endProducer.ProducerTypeID);

            foreach (ProductType inputProduct in template.InputProducts)
            {
                var pathsOfInputproduct = endProducer.DataParent.ProductionChain.GetPathsOf(inputProduct) ?? new List<ProductionPathData>();

                foreach(ProductionPathData pathOfInputproduct in pathsOfInputproduct)
                {
                    if(pathOfInputproduct.endProducer == endProducer && pathOfInputproduct.startProducer.OutputLevel <= 0)
                    {
                        endProducer.PrecursorProducersAreBuilt = false;
                        return;
                    }
                }
            }
            endProducer.PrecursorProducersAreBuilt = true;
        }
    }
}
