namespace ObviNo.Connectors45.ChannelAdvisor
{
    /// <summary>
    /// Values run from 100 to 108 and are not zero-based.
    /// </summary>
    public enum AdjustmentReasonEnum
    {
        /// <summary>
        /// General Adjustment.
        /// </summary>
        GeneralAdjustment = 100,

        /// <summary>
        ///  The item is not available.
        /// </summary>
        ItemNotAvailable = 101,

        /// <summary>
        ///  The customer returned the item.
        /// </summary>
        CustomerReturnedItem = 102,

        /// <summary>
        ///  We could not ship the item.
        /// </summary>
        CouldNotShip = 103,

        /// <summary>
        ///  Replaced with another item.
        /// </summary>
        AlternateItemProvided = 104,

        /// <summary>
        ///  The buyer cancelled the order.
        /// </summary>
        BuyerCanceled = 105,

        /// <summary>
        ///  Provided customer with different product to what was sold.
        /// </summary>
        CustomerExchange = 106,

        /// <summary>
        ///  Item not delivered at all.
        /// </summary>
        MerchandiseNotReceived = 107,

        /// <summary>
        ///  Item could not be delivered at the specified address.
        /// </summary>
        ShippingAddressUndeliverable = 108,
    }
}
