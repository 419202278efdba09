/*
 * Holds one order line to ship: its item and product IDs, SKU and quantity.
 */
using Newtonsoft.Json;

namespace ObviNo.Connectors45.ChannelAdvisor
{
    public class ShipOrderRequestItem
    {
        public int OrderItemID { get; set; }
        public int ProductID { get; set; }
        public string Sku { get; set; }
        public int Quantity { get; set; }
    }
}
