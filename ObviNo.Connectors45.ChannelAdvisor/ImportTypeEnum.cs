namespace ObviNo.Connectors45.ChannelAdvisor
{
    /// <summary>
    /// Import Types usable by the ChannelAdvisor system.
    /// </summary>
    public enum ImportTypeEnum
    {
        /// <summary>
        /// These names must match the transaction type option text, which Converter parses into
        /// this enum.
        /// </summary>
        Order = 1,
        Shipment = 2
    }
}
