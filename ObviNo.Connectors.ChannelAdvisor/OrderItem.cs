/*
 * One line of an order, with its promotions and adjustments.
 */
namespace ObviNo.Connectors.ChannelAdvisor
{
  public class OrderItem
  {
    /// <summary>
    /// Filled from the Orders(id)/Items reply, whose pages GetDatas joins into one list.
    /// </summary>
    public int ID { get; set; }
    public int OrderID { get; set; }
    public int ProductID { get; set; }
    public string SiteOrderItemID { get; set; }
    public string Sku { get; set; }
    public string Title { get; set; }
    public int Quantity { get; set; }
    public decimal UnitPrice { get; set; }
    public decimal TaxPrice { get; set; }
    public decimal ShippingPrice { get; set; }
    /// <summary>
    /// May be null. XmlDocumentOrders then writes empty OrderItemPromotion and OrderItemAdjustment
    /// sets under the item.
    /// </summary>
    public Promotion[] Promotions { get; set; }
    public OrderItemAdjustment[] Adjustments { get; set; }
  }
}
