/*
 * Turns a town's Glory into town levels and level rewards, using the per-level tables of the
 * config service. CheckLevelUp spends Glory level by level while enough remains, pays Money,
 * Worker, hard currency and building currency, sets the new level and broadcasts TownLevelChanged.
 * SimulateLevelUp runs a similar loop on local copies to preview an added Glory amount without
 * changing any data. InitTownLevel rebuilds the level from the total Glory ever spent, gives back
 * Glory that the stored level over-counts, and pays rewards for levels that were missing.
 * CheckLevelUp and InitTownLevel act only on built towns.
 */
using CalraNex;
using UnityEngine;
namespace ElleLin
{
    public class TownLevelService
    {
        // Idea is to apply every calculation with the goodwill to get at perfect percent values
        private const double GOODWILL = 0.000000001;

        /// <summary>
        /// Filled only by SimulateLevelUp, with the levels, workers and money that an extra amount
        /// of Glory would yield.
        /// </summary>
        public class SimulationResults
        {
            public int LevelsGained;
            public double WorkersGained;
            public double MoneyGained;
        }

        private SoftCurrencyService _softCurrenyHandler;
        private HardCurrencyService _hardCurrenyHandler;
        private MessagingService _messager;
        private Teldator.Config.ConfigService _configService;
        private Condition _buildingMaterialUnlockCondition;
        private TownTemplateRepository _townTemplateRepository;
        private UnlockConditionsTemplateRepository _unlockConditions;

        public TownLevelService
        (
            SoftCurrencyService softCurrencyHandler, 
            HardCurrencyService hardCurrencyHandler, 
            MessagingService messager, 
            Teldator.Config.ConfigService configService,
            UnlockConditionsTemplateRepository unlockConditions,
            TownTemplateRepository townTemplateRepository
        )
        {
            _softCurrenyHandler = softCurrencyHandler;
            _hardCurrenyHandler = hardCurrencyHandler;
            _messager = messager;
            _configService = configService;
            _townTemplateRepository = townTemplateRepository;
            _unlockConditions = unlockConditions;
        }

        /// <summary>
        /// Each pass pays the cost of the current level, adds the rewards of the level just reached
        /// (data.Level + levelsGained) and reads the next cost. Example: at Level 2 with Glory 250
        /// and costs of 100, 120 and 200 for levels 2, 3 and 4, there are two passes, gloryNeeded
        /// is 220, 30 Glory is left and levelsGained is 2.
        /// </summary>
        public void CheckLevelUp(TownData data)
        {
            if (!data.TownBuildData.Built)
            {
                // Ignore town that is not built
                return;
            }

            double levelThreshold = _configService.TownLayoutGloryToLevel(data, data.Level);
            double glory = data.GetCurrency(SoftCurrency.Glory);
            if (glory < levelThreshold)
            {
                // Nothing to spend
                return;
            }

            double gloryNeeded = 0;
            double workersBonus = 0;
            double moneyBonus = 0;
            double diamondsBonus = 0;
            int levelsGained = 0;
            // Level costs must be positive, because a cost of zero or less never lets glory drop
            // below the threshold.
            while (glory >= levelThreshold)
            {
                // Fill up until out of Glory
                levelsGained++;
                gloryNeeded += levelThreshold;
                glory -= levelThreshold;
                workersBonus += _configService.TownLayoutWorkersGained(data, data.Level + levelsGained);
                diamondsBonus += _configService.TownLayoutDiamondsGained(data, data.Level + levelsGained);
                moneyBonus += _configService.TownLayoutMoneyGained(data, data.Level + levelsGained);
                levelThreshold = _configService.TownLayoutGloryToLevel(data, data.Level + levelsGained);
            }

            // Spend gained Glory
            if (!_softCurrenyHandler.RequestCurrency(data, SoftCurrency.Glory, gloryNeeded))
            {
                // A failed request is only logged, and the rewards and the new level below are
                // still applied.
                DevDebug.LogError("Requesting Glory for town level up failed");
            }

            // Add bonus workers
            _softCurrenyHandler.AddCurrency(data, SoftCurrency.Money, moneyBonus);
            _softCurrenyHandler.AddCurrency(data, SoftCurrency.Worker, workersBonus);
            _hardCurrenyHandler.AddHardCurrency(diamondsBonus);
            
            setTownLevel(data, data.Level + levelsGained);
            // Building currency is a flat amount per level, so gaining three levels gives three
            // times TownBuildingCurrencyForLevel.
            double gainedTownBuildingCurrency = levelsGained * _configService.TownBuildingCurrencyForLevel;
            addTownBuildingCurrency(data, gainedTownBuildingCurrency);

            // The broadcast comes last, so listeners see the new level and the rewards already
            // paid.
            _messager.Broadcast(TownEvents.TownLevelChanged.ToString(), data);
        }

        /// <summary>
        /// The first threshold is the current level's cost minus the Glory already held, so
        /// additionalGlory only has to fill that gap, and every later level costs its full value.
        /// The loop needs strictly more Glory than the threshold. Example: with a cost of 100, 60
        /// held and additionalGlory 50, the first threshold is 40, 10 is left over and one level is
        /// gained.
        /// </summary>
        public SimulationResults SimulateLevelUp(TownData townData, double additionalGlory)
        {
            SimulationResults results = new SimulationResults();

            // Calculate town level without adding any data
            int startLevel = townData.Level;
            int computedLevel = startLevel;
            double glory = townData.GetCurrency(SoftCurrency.Glory);
            double levelThreshold = _configService.TownLayoutGloryToLevel(townData, computedLevel) - glory;
            double bonusWorkers = 0;
            double bonusMoney = 0;
            while (additionalGlory > levelThreshold)
            {
                additionalGlory -= levelThreshold;
                computedLevel++;
                levelThreshold = _configService.TownLayoutGloryToLevel(townData, computedLevel);
                bonusWorkers += _configService.TownLayoutWorkersGained(townData, computedLevel);
                bonusMoney += _configService.TownLayoutMoneyGained(townData, computedLevel);
            }

            results.LevelsGained = computedLevel - startLevel;
            results.WorkersGained = bonusWorkers;
            results.MoneyGained = bonusMoney;

            return results;
        }
        
        /// <summary>
        /// glory starts as the total cost of the stored levels 0..Level-1, and every level that
        /// totalSpentGlory can pay for is subtracted from it. A positive remainder is Glory the
        /// stored level counted but that was never spent. Example: with costs of 100, 150 and 200,
        /// a stored Level 3 and 260 spent, glory starts at 450, levels 0 and 1 are paid, level
        /// becomes 2 and 200 Glory is given back.
        /// </summary>
        public void InitTownLevel(TownData data)
        {
            if (!data.TownBuildData.Built)
            {
                // Ignore town that is not built
                return;
            }

            // Calculate town level
            if (!data.TotalSpentCurrencies.TryGetValue(SoftCurrency.Glory, out double totalSpentGlory))
            {
                totalSpentGlory = 0;
            }

            // Rounding up lets a fractional spend such as 99.2 count as 100 when it is checked
            // against a cost of 100.
            totalSpentGlory = System.Math.Ceiling(totalSpentGlory);
            int level = 0;
            double glory = 0;
            for (int i = 0; i < data.Level; ++i)
            {
                glory += _configService.TownLayoutGloryToLevel(data, i);
            }

            // An unaffordable level leaves level unchanged but its cost is still subtracted, which
            // pushes totalSpentGlory below zero and ends the loop. Costs must be positive for the
            // loop to end.
            while (totalSpentGlory >= 0)
            {
                double glToLevel = _configService.TownLayoutGloryToLevel(data, level);
                if (totalSpentGlory + GOODWILL * glToLevel >= glToLevel)
                {
                    glory -= glToLevel;
                    level++;
                }
                totalSpentGlory -= glToLevel - GOODWILL * glToLevel;
            }

            double levelThreshold = _configService.TownLayoutGloryToLevel(data, level); 
            // A negative result, meaning more levels were earned than stored, and tiny
            // floating-point leftovers both fall below this bound and are set to zero, so only a
            // real surplus is given back.
            if (glory < levelThreshold * GOODWILL)
            {
                glory = 0;
            }

            if (glory != 0)
            {
                // Give user the wrongly deducted Glory back
                data.SetCurrency(SoftCurrency.Glory, data.GetCurrency(SoftCurrency.Glory) + glory);
                // The spent total is lowered by the same amount, so a later run of this method
                // sees the returned Glory as unspent.
                data.TotalSpentCurrencies[SoftCurrency.Glory] -= glory;
            }
            
            
            // In case no diamonds etc were awarded add those to the bank account
            applyAddionalLevelCurrencyAward(data, data.Level /* What we know */, level /* What it should be */);

            // Apply the new level
            setTownLevel(data, level);
        }

        /// <summary>
        /// Pays workers, money and building currency at each level index being left. Going from 2
        /// to 4 pays the entries for 2 and 3, and nothing is paid when the level did not rise.
        /// </summary>
        private void applyAddionalLevelCurrencyAward(TownData data, int formerCalculatedLevel, int newCalculatedLevel)
        {
            if (newCalculatedLevel <= formerCalculatedLevel)
            {
                return;
            }

            double bonusWorkers = 0, bonusMoney = 0, bonusTownBuildingCurrency = 0;
            for( ; formerCalculatedLevel < newCalculatedLevel; ++formerCalculatedLevel)
            {
                bonusWorkers += _configService.TownLayoutWorkersGained(data, formerCalculatedLevel);
                bonusMoney += _configService.TownLayoutMoneyGained(data, formerCalculatedLevel);
                bonusTownBuildingCurrency += _configService.TownBuildingCurrencyForLevel;
            }

            _softCurrenyHandler.AddCurrency(data, SoftCurrency.Worker, bonusWorkers);
            _softCurrenyHandler.AddCurrency(data, SoftCurrency.Money, bonusMoney);
            addTownBuildingCurrency(data, bonusTownBuildingCurrency);
        }

        /// <summary>
        /// Adds to TownBuildCurrencyAmount on town.DataParent.ParentData only for towns whose
        /// template has BossTownType None. It also requires that the build-material unlock
        /// condition is fulfilled or does not exist. The condition is looked up again on every call
        /// and stored in _buildingMaterialUnlockCondition.
        /// </summary>
        private void addTownBuildingCurrency(TownData town, double gainedTownBuildingCurrency)
        {
            TownTemplate townTempl = _townTemplateRepository.GetTemplateOfLocation(town.LocationID);
            BossTownType bossType = townTempl.BossTownType;
            _buildingMaterialUnlockCondition
                = _unlockConditions.GetUnlockConditionByUnlockConditionType(UnlockConditionType.BuildMaterial);

            if (bossType == BossTownType.None)
            {
                if (_buildingMaterialUnlockCondition == null || _buildingMaterialUnlockCondition.ConditionFulfilled)
                {
                    town.DataParent.ParentData.TownBuildCurrencyAmount += gainedTownBuildingCurrency;
                }
            }
        }
        
        /// <summary>
        /// The one place where the level is written, used by CheckLevelUp and InitTownLevel.
        /// </summary>
        private void setTownLevel(TownData town, int newLevel)
        {
            town.Level = newLevel;
        }
    }
}
