namespace ObviNo.Connectors45.ChannelAdvisor
{
    /// <summary>
    /// Signifies the type of adjustment.
    /// </summary>
    /// <remarks>
    /// Public enumeration type representing the type of adjustment requested by a seller. 
    /// </remarks>
    public enum AdjustmentTypeEnum
    {
        /// <summary>
        /// Refund is to compensate the buyer for an item refund after a return is processed.
        /// </summary>
        Refund = 0,

        /// <summary>
        /// A cancellation is for items that were cancelled prior to shipment.
        /// </summary>
        Cancellation = 1,

        /// <summary>
        /// A dispute is an administrative tool provided to sellers by the marketplace to rectify inequities orignally stemming from technical problems or policy violations.
        /// </summary>
        Dispute = 2
    }
}
