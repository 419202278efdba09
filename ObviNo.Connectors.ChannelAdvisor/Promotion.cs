/*
 * A promotion applied to one order line.
 */
namespace ObviNo.Connectors.ChannelAdvisor
{
  public class Promotion
  {
    public int ID { get; set; }
    public int OrderItemID { get; set; }
    public string Code { get; set; }
    public decimal Amount { get; set; }
    public decimal ShippingAmount { get; set; }
  }
}
