/*
 * Computes production efficiencies from supply and demand along the chain. The first method splits
 * a producer's output across all paths of its output product in proportion to what their end
 * producers request, giving each path a regular and a temporary efficiency. The second method
 * averages those path values over a consumer's input products, stores the result on the producer
 * and broadcasts an efficiency event. A producer's outgoing paths need to be recalculated before
 * its consumers are averaged for the consumers to see current values.
 */
using System.Collections.Generic;
using Teldator.Config;
using UnityEngine;

namespace ElleLin
{
    public class ProductionEfficiencyService
    {
        ProducerTemplateRepository _producerTemplateHandler;
        CalraNex.MessagingService _messager;
        ConfigService _configService;

        public ProductionEfficiencyService(ProducerTemplateRepository producerTemplateHandler, CalraNex.MessagingService messager, ConfigService configService)
        {
            _producerTemplateHandler = producerTemplateHandler;
            _messager = messager;
            _configService = configService;
        }

        public void CalculateOutputDistributionOfProducerAlongPaths(ProducerData data)
        {
            ProducerTemplate template = _producerTemplateHandler.GetTemplateOfLocation(data.ProducerTypeID);
            List<ProductionPathData> paths = data.DataParent.ProductionChain.GetPathsOf(template.OutputProduct);

            if (paths == null || paths.Count <= 0) return; // if there are no paths -> no request

            double fullRequestAmount = 0;

            // Total demand is the sum of every end producer's request for the path's product.
            paths.ForEach((path) => fullRequestAmount += path.endProducer.GetRequestAmountOf(path.Product) );

            double supplyForRequestAmount = data.WorkerLevel > 0 ? data.ProductOutput : 0; //if no worker -> no production -> no supply
            double tempSupplyAmount = data.TempProductOutput; 

            float supplyPercentage = (fullRequestAmount == 0) ? 0 : (float)(supplyForRequestAmount / fullRequestAmount); 
            // Example: a total request of 100, an output of 60 and a temporary output of 60 give
            // 0.6 and 0.6. Their sum of 1.2 exceeds 1, so factor = 1/1.2 scales both to 0.5.
            float tempSupplyPercentage = (fullRequestAmount == 0) ? 0 : (float)(tempSupplyAmount / fullRequestAmount); //factor in the temporarily available amounts (like taping)

            float totalDistribution = supplyPercentage + tempSupplyPercentage;

            float factor = (totalDistribution > 1 ) ? 1 / totalDistribution : 1;

            paths.ForEach((path) =>
            { 
                // Every path gets the same values. Regular efficiency never falls below the
                // configured minimum, even with no supply.
                float calculatedEfficiency = Mathf.Max((float)_configService.ProductionMinimalEfficiency, Mathf.Clamp01(supplyPercentage * factor));
                float calculatedTempEfficiency = Mathf.Clamp01(tempSupplyPercentage * factor);
                path.SetEfficiency(calculatedEfficiency, calculatedTempEfficiency);
            });
        }

        /// <summary>
        /// Averages the path efficiencies of each input product. Example: inputs at 0.4 and 0.8
        /// give 0.6. A producer with no inputs gets efficiency 1 and temporary efficiency 0.
        /// </summary>
        public void CalculateProducerEfficiency(ProducerData data)
        {
            if(data == null) return;
            if(data.DataParent.ProductionChain == null) return;

            ProducerTemplate template = _producerTemplateHandler.GetTemplateOfLocation(data.ProducerTypeID);
            float efficiency = 0;
            float tempEfficiency = 0;
            int numberOfInputProducts = 0;
            
            foreach(ProductType product in template.InputProducts)
            {
                ProductionPathData pathData = data.DataParent.ProductionChain.GetPath(product, template.OutputProduct);

                numberOfInputProducts += 1;
                efficiency += pathData.Efficiency;
                tempEfficiency += pathData.TempEfficiency;
            }
            data.SetProductionEfficiency(((numberOfInputProducts == 0) ? 1 : (efficiency /numberOfInputProducts )), (numberOfInputProducts == 0) ? 0 : (tempEfficiency / numberOfInputProducts) ) ;
            _messager.Broadcast(ProducerEvents.ProducerEfficiency.ToString(), data);
        }
    }
}
