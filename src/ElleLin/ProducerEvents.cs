namespace ElleLin
{
    /// <summary>
    /// Names of the producer messages sent through the MessagingService; they carry the ProducerData.
    /// </summary>
    public enum ProducerEvents
    {
        ProducerTickFinished = 0,
        ProducerTapped = 1,
        ProducerTapFactorChange = 2,
        ProducerEfficiency = 3,
        ProducerOutputLevelChange = 4,
        ProducerWorkerLevelChange = 5,
        ProducerOutputLevelUpgradePossibleChange = 6,
    }
}
