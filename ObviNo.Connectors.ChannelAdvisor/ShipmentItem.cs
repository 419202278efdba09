/*
 * Plain data holder for one shipped line; unlike ShipOrderRequestItem, its item and product ids
 * are strings.
 */
namespace ObviNo.Connectors.ChannelAdvisor
{
  public class ShipmentItem
  {
    public string OrderItemID { get; set; }

    /// <summary>
    /// The ProductId of the product.
    /// </summary>
    public string ProductID { get; set; }

    public string Sku { get; set; }

    public int Quantity { get; set; }
  }
}
