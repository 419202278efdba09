/*
 * Holds one order line as plain settable properties, with lists of its promotions and adjustments;
 * nothing here multiplies UnitPrice by Quantity or sums the line's amounts.
 */
using System.Collections.Generic;

namespace ObviNo.Connectors45.ChannelAdvisor
{
    /// <summary>
    /// One line of an order, with its promotions and adjustments.
    /// </summary>
    public class OrderItem
    {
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
        /// Like Adjustments below, this list has no initializer and stays null until assigned.
        /// </summary>
        public List<Promotion> Promotions { get; set; }

        public List<OrderItemAdjustment> Adjustments { get; set; }
    }
}
