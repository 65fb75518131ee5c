using CalraNex;

namespace ElleLin
{
    /// <summary>
    /// Adds and takes a town's money, workers and glory, keeps the town's earned and spent totals,
    /// and tells listeners through the CurrencyEarned and CurrencySpent messages.
    /// </summary>
    public class SoftCurrencyService
    {
        private MessagingService _messager;

        public SoftCurrencyService(MessagingService messager)
        {
            _messager = messager;
        }

        public void AddCurrency(TownData town, SoftCurrency currency, double amount)
        {
            town.SetCurrency(currency, town.GetCurrency(currency) + amount);
            addToTotal(town.TotalEarnedCurrencies, currency, amount);

            _messager.Broadcast<TownData>(TownEvents.CurrencyEarned.ToString(), town);
        }

        /// <summary>
        /// Takes the amount only when the town holds enough; otherwise nothing changes and the
        /// request is refused with false.
        /// </summary>
        public bool RequestCurrency(TownData town, SoftCurrency currency, double amount)
        {
            double stock = town.GetCurrency(currency);
            if (stock < amount)
            {
                return false;
            }

            town.SetCurrency(currency, stock - amount);
            addToTotal(town.TotalSpentCurrencies, currency, amount);

            _messager.Broadcast<TownData>(TownEvents.CurrencySpent.ToString(), town);
            return true;
        }

        private void addToTotal(System.Collections.Generic.Dictionary<SoftCurrency, double> totals, SoftCurrency currency, double amount)
        {
            double total;
            totals.TryGetValue(currency, out total);
            totals[currency] = total + amount;
        }
    }
}
