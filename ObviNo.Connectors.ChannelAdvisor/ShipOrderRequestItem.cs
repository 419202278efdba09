/*
 * Plain data holder for one order line: integer item and product ids, SKU and quantity.
 */
namespace ObviNo.Connectors.ChannelAdvisor
{
  public class ShipOrderRequestItem
  {
    public int OrderItemID { get; set; }
    public int ProductID { get; set; }
    public string Sku { get; set; }
    public int Quantity { get; set; }
  }
}
