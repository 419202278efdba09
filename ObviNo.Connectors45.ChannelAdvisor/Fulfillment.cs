/*
 * Holds one fulfillment's values as plain settable properties with no logic of its own, so nothing
 * here checks that the values agree with each other.
 */
using System;
using System.Collections.Generic;

namespace ObviNo.Connectors45.ChannelAdvisor
{
    /// <summary>
    /// One delivery of an order, with the lines it carries.
    /// </summary>
    public class Fulfillment
    {
        public int ID { get; set; }

        public int OrderID { get; set; }

        public FulfillmentTypeEnum Type { get; set; }

        public FulfillmentDeliveryStatusEnum DeliveryStatus { get; set; }

        public int DistributionCenterID { get; set; }

        public string TrackingNumber { get; set; }

        public string ShippingCarrier { get; set; }

        public string ShippingClass { get; set; }

        /// <summary>
        /// Nullable, so a fulfillment with no shipped date holds null rather than a default date.
        /// </summary>
        public DateTime? ShippedDateUtc { get; set; }

        /// <summary>
        /// Has no initializer, so it stays null until assigned, and readers must handle null as
        /// well as an empty list.
        /// </summary>
        public List<FulfillmentItem> Items { get; set; }
    }
}
