namespace ObviNo.Connectors45.ChannelAdvisor
{
    /// <summary>
    /// Represents the current state of order fulfillment.
    /// </summary>
    public enum FulfillmentDeliveryStatusEnum
    {
        /// <summary>
        /// Failed.
        /// </summary>
        Failed = -1,

        /// <summary>
        /// No Change.
        /// </summary>
        NoChange = 1,

        /// <summary>
        /// In Transit.
        /// </summary>
        InTransit = 2,

        /// <summary>
        /// Ready For Pick Up.
        /// </summary>
        ReadyForPickup = 4,

        /// <summary>
        /// Complete.
        /// </summary>
        Complete = 8,

        /// <summary>
        /// Canceled.
        /// </summary>
        Canceled = 13,

        /// <summary>
        /// 3rd Party.
        /// </summary>
        ThirdPartyManaged = 26,
    }
}
