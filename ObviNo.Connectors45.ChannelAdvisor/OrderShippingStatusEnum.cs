namespace ObviNo.Connectors45.ChannelAdvisor
{
    /// <summary>
    /// Represents the current state of items in the order that have been shipped.
    /// </summary>
    public enum OrderShippingStatusEnum
    {
        /// <summary>
        /// Unshipped.
        /// </summary>
        Unshipped = 0,

        /// <summary>
        /// Shipped.
        /// </summary>
        Shipped = 1,

        /// <summary>
        /// Partially Shipped.
        /// </summary>
        PartiallyShipped = 2,

        /// <summary>
        /// Pending Shipment.
        /// </summary>
        PendingShipment = 4,

        /// <summary>
        /// Canceled.
        /// </summary>
        Canceled = 8,

        /// <summary>
        /// 3rd Party.
        /// </summary>
        ThirdPartyManaged = 16,
    }
}
