/*
 * Sets how much of each input product a producer requests, using the config formulas at the
 * producer's current output level.
 */
using Teldator.Config;

namespace ElleLin
{
    public class ProducerInputCalculationService
    {
        private ProducerTemplateRepository _templateHandler;
        private ConfigService configService;

        public ProducerInputCalculationService(ProducerTemplateRepository templateHandler, ConfigService configService)
        {
            _templateHandler = templateHandler;
            this.configService = configService;
        }

        public void CalculateProductInput(ProducerData data)
        {
            ProducerTemplate template = _templateHandler.GetTemplateOfLocation(data.ProducerTypeID);

            // The first input product gets ProducerInputA and the second gets ProducerInputB. A
            // template with no inputs sets nothing, and any input beyond the second gets no
            // request amount here.
            if (template.InputProducts.Count > 0)
            {
                double inputA = 0;
                
                inputA = configService.ProducerInputA(data, data.OutputLevel);
                data.SetRequestAmountOf(template.InputProducts[0], inputA);
            }
			
            if (template.InputProducts.Count > 1)
            {
                double inputB = 0;

                inputB = configService.ProducerInputB(data, data.OutputLevel);
                data.SetRequestAmountOf(template.InputProducts[1], inputB);
            }
        }
    }
}
