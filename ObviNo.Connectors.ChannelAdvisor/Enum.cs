namespace ObviNo.Connectors.ChannelAdvisor
{
    /// <summary>
    /// Identifies different reasons for order cancellation or return
    /// </summary>
    public enum AdjustmentReasonEnum
    {
        GeneralAdjustment = 100,
        ItemNotAvailable = 101,
        CustomerReturnedItem = 102,
        CouldNotShip = 103,
        AlternateItemProvided = 104,
        BuyerCanceled = 105,
        CustomerExchange = 106,
        MerchandiseNotReceived = 107,
        ShippingAddressUndeliverable = 108
    }

    /// <summary>
    /// Identifies the order cancellation or return type
    /// </summary>
    public enum AdjustmentTypeEnum
    {
        Refund = 0,
        Cancellation = 1,
        Dispute = 2
    }

    /// <summary>
    /// Identifies the delivery status of the order
    /// </summary>
    public enum FulfillmentDeliveryStatusEnum
    {
        Failed = -1,
        NoChange = 1,
        InTransit = 2,
        ReadyForPickup = 4,
        Complete = 8,
        Canceled = 13,
        ThirdPartyManaged = 26
    }

    /// <summary>
    /// Identifies the delivery type of the order
    /// </summary>
    public enum FulfillmentTypeEnum
    {
        Ship = 1,
        Pickup = 2,
        ShipToStore = 3,
        Courier = 4
    }

    /// <summary>
    /// Identifies the order checkout status
    /// </summary>
    public enum OrderCheckoutStatusEnum
    {
        NotVisited = 0,
        Completed = 1,
        Visited = 2,
        CompletedAndVisited = 3,
        Disabled = 4,
        CompletedOffline = 8,
        OnHold = 16
    }

    /// <summary>
    /// Identifies the method of tax calculation being used for an order
    /// </summary>
    public enum OrderTaxTypeEnum
    {
        NoTax = 0,
        Standard = 1,
        ExclusiveVat = 2,
        InclusiveVat = 3
    }

    /// <summary>
    /// Identifies the order payment status
    /// </summary>
    public enum OrderPaymentStatusEnum
    {
        NotYetSubmitted = 0,
        Cleared = 1,
        Submitted = 2,
        Failed = 4,
        Deposited = 8
    }

    /// <summary>
    /// Identifies the order shipment status
    /// </summary>
    public enum OrderShippingStatusEnum
    {
        Unshipped = 0,
        Shipped = 1,
        PartiallyShipped = 2,
        PendingShipment = 4,
        Canceled = 8,
        ThirdPartyManaged = 16
    }
}
