using System;

namespace ObviNo.Connectors45.ChannelAdvisor
{
    /// <summary>
    /// The shipment that CreateShipment posts for an order; the push record names these fields.
    /// </summary>
    public class Shipment
    {
        public DateTime? ShippedDateUtc { get; set; }

        public string TrackingNumber { get; set; }

        public string SellerFulfillmentID { get; set; }

        public int DistributionCenterID { get; set; }

        public FulfillmentDeliveryStatusEnum DeliveryStatus { get; set; }

        public string ShippingCarrier { get; set; }

        public string ShippingClass { get; set; }
    }
}
