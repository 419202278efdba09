/*
 * One delivery of an order, with the lines it carries.
 */
using System;

namespace ObviNo.Connectors.ChannelAdvisor
{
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
    /// Null when the reply has no ship date.
    /// </summary>
    public DateTime? ShippedDateUtc { get; set; }
    /// <summary>
    /// May be null or empty. In either case XmlDocumentOrders writes an empty FulfillmentItem set
    /// under this fulfillment's record.
    /// </summary>
    public FulfillmentItem[] Items { get; set; }
  }
}
