/*
 * One order as the selling service returns it; its items are fetched separately.
 */
using System;

namespace ObviNo.Connectors.ChannelAdvisor
{
  public class Order
  {
    /// <summary>
    /// Used as the key for the items request that XmlDocumentOrders makes for each order. For ID 5
    /// the path becomes v1/Orders(5)/Items.
    /// </summary>
    public int ID { get; set; }
    public int ProfileID { get; set; }
    public string SiteName { get; set; }
    public string SiteOrderID { get; set; }
    public string SellerOrderID { get; set; }
    /// <summary>
    /// Nullable, so a null or missing date in the reply gives null rather than DateTime.MinValue.
    /// </summary>
    public DateTime? CreatedDateUtc { get; set; }
    public string Currency { get; set; }
    /// <summary>
    /// Decimal keeps the currency amounts exact as they are read from the JSON numbers.
    /// </summary>
    public decimal TotalPrice { get; set; }
    public decimal TotalTaxPrice { get; set; }
    public decimal TotalShippingPrice { get; set; }
    public string PublicNotes { get; set; }
    public string PrivateNotes { get; set; }
    public string SpecialInstructions { get; set; }
    /// <summary>
    /// Newtonsoft reads these enums from either numbers or names. A name the enum does not define
    /// makes deserialization fail.
    /// </summary>
    public OrderCheckoutStatusEnum CheckoutStatus { get; set; }
    public OrderPaymentStatusEnum PaymentStatus { get; set; }
    public OrderShippingStatusEnum ShippingStatus { get; set; }
    public DateTime? ShippingDateUtc { get; set; }
    public OrderTaxTypeEnum OrderTaxType { get; set; }
    public string FlagDescription { get; set; }
    public string BuyerEmailAddress { get; set; }
    public string ShippingFirstName { get; set; }
    public string ShippingLastName { get; set; }
    public string ShippingAddressLine1 { get; set; }
    public string ShippingCity { get; set; }
    public string ShippingStateOrProvince { get; set; }
    public string ShippingPostalCode { get; set; }
    public string ShippingCountry { get; set; }
    public string BillingFirstName { get; set; }
    public string BillingLastName { get; set; }
    public string BillingAddressLine1 { get; set; }
    public string BillingCity { get; set; }
    public string BillingStateOrProvince { get; set; }
    public string BillingPostalCode { get; set; }
    public string BillingCountry { get; set; }
    /// <summary>
    /// Unlike items, fulfillments and adjustments are read from the order reply itself. A null or
    /// empty array still gives an empty child set in the XML.
    /// </summary>
    public Fulfillment[] Fulfillments { get; set; }
    public OrderAdjustment[] Adjustments { get; set; }
  }
}
