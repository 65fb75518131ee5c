/*
 * Maps producer types to their blueprints and answers three things: the visual upgrade level tied
 * to a blueprint, whether a producer's blueprint is claimed, and the boost a producer gets. The
 * first public call builds the lookup tables lazily. It also subscribes each blueprint's claim
 * event so that the kingdom data for that producer type gets updated.
 */
using Teldator.Config;
using ElleLin;
using Zenject;
using System.Collections.Generic;

public class ProducerBluePrintService
{
    [Inject] private ProducerTemplateRepository templateRepository;
    [Inject] private BluePrintService bluePrintService;
    [Inject] private KingdomDataService kingdomDataService;
    [Inject] private ConfigService configService;
    [Inject] private ProducerTemplateRepository _producerTemplatesRepository;

    private bool _initialized;

    private IDictionary<ProducerType, BluePrint> bluePrintLookUp = new Dictionary<ProducerType, BluePrint>();
    private IDictionary<BluePrint, ProducerType> bluePrintReverseLookUp = new Dictionary<BluePrint, ProducerType>();

    private ProducerType[] validProducers = new ProducerType[] { ProducerType.Farm, ProducerType.Mill, ProducerType.Bakery, ProducerType.Woodcutter, ProducerType.Sawmill,
                                                                 ProducerType.Mine, ProducerType.Smith, ProducerType.Well, ProducerType.Church, ProducerType.Inventor,
                                                                 ProducerType.Tavern, ProducerType.Casino, ProducerType.SheepFarm, ProducerType.Bank, ProducerType.Medic,
                                                                 ProducerType.Alchemist, ProducerType.Fisher, ProducerType.Tailor, ProducerType.Artist };
    private void bluePrintSetup()
    {
        // Set before the loop because HasActiveBluePrint, called inside the loop, checks this
        // flag; setting it later would re-enter setup.
        _initialized = true;
        foreach (ProducerType type in validProducers)
        {
            var template = templateRepository.GetTemplateOfLocation((int)type);
            // Producer types with no template, or whose blueprint id isn't found, are skipped and
            // stay absent from both tables.
            if (template == null) continue;

            var bluePrint = bluePrintService.FindByID(template.BluePrintId);
            if (bluePrint == null) continue;

            bluePrint.OnClaim += (b) => { kingdomDataService.UpdateProducerType(type); };
            bluePrintLookUp[type] = bluePrint;
            bluePrintReverseLookUp[bluePrint] = type;

            if (HasActiveBluePrint(type)) kingdomDataService.UpdateProducerType(type);
        }
    }

    public int GetVisualUpgradeLevel(BluePrint bluePrint)
    {
        if (!_initialized) bluePrintSetup();

        // The indexer throws KeyNotFoundException for a blueprint that was not mapped during
        // setup.
        ProducerType producerType = bluePrintReverseLookUp[bluePrint];

        return configService.ProducerVisualUpgradeLevel(producerType)[2];
    }

    public BluePrint FindByProducerType(ProducerType type)
    {
        if (!_initialized) bluePrintSetup();

        BluePrint bluePrint;
        bluePrintLookUp.TryGetValue(type, out bluePrint);
        return bluePrint;
    }

    public bool HasActiveBluePrint(ProducerType type)
    {
        if (!_initialized) bluePrintSetup();

        var bluePrint = FindByProducerType(type);
        return bluePrint != null && bluePrint.IsClaimed;
    }

    public float ProducerBoost(ProducerData data)
    {
        if (!_initialized) bluePrintSetup();

        var bluePrintType = _producerTemplatesRepository.GetTemplateOfLocation(data.ProducerTypeID).BluePrintType;
        bool fulfilledBlueprintRequirement = data.OutputLevel >= configService.ProducerVisualUpgradeLevel(data)[2];
        // Example: if the output level is at or above the third value of the upgrade-level list
        // and the blueprint is claimed, a config boost of 1.5 is returned. If either check fails,
        // the result is 1.
        float producerBoost = fulfilledBlueprintRequirement && HasActiveBluePrint(bluePrintType) ? FindByProducerType(bluePrintType).Config.ProducerBoost : 1;
        return producerBoost;
    }
}
