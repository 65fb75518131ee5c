namespace ElleLin
{
    /// <summary>
    /// Adds and takes the kingdom's diamonds; KingdomData notifies HardCurrency observers of each
    /// change.
    /// </summary>
    public class HardCurrencyService
    {
        private KingdomDataRepository _kingdomDataRepository;

        public HardCurrencyService(KingdomDataRepository kingdomDataRepository)
        {
            _kingdomDataRepository = kingdomDataRepository;
        }

        public void AddHardCurrency(double amount)
        {
            _kingdomDataRepository.Data.HardCurrencyStock += amount;
        }

        /// <summary>
        /// Takes the diamonds only when the stock holds enough; otherwise nothing changes and the
        /// request is refused with false.
        /// </summary>
        public bool RequestHardCurrency(double amount)
        {
            var kingdomData = _kingdomDataRepository.Data;
            if (kingdomData.HardCurrencyStock < amount)
            {
                return false;
            }

            kingdomData.HardCurrencyStock -= amount;
            return true;
        }
    }
}
