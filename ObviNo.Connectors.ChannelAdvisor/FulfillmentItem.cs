/*
 * One order line carried by a fulfillment.
 */
namespace ObviNo.Connectors.ChannelAdvisor
{
  public class FulfillmentItem
  {
    public int ID { get; set; }
    public int FulfillmentID { get; set; }
    public int OrderItemID { get; set; }
    public int ProductID { get; set; }
    public string Sku { get; set; }
    public int Quantity { get; set; }
  }
}
