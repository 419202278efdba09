namespace ObviNo.Connectors45.ChannelAdvisor
{
    /// <summary>
    /// Represents the method of order fulfillment.
    /// </summary>
    public enum FulfillmentTypeEnum
    {
        /// <summary>
        /// Ship.
        /// </summary>
        Ship = 1,

        /// <summary>
        /// Pickup.
        /// </summary>
        Pickup = 2,

        /// <summary>
        /// Ship To Store.
        /// </summary>
        ShipToStore = 3,

        /// <summary>
        /// Courier.
        /// </summary>
        Courier = 4,
    }
}
