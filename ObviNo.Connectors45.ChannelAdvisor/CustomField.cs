/*
 * Custom field value for an order, identified by field, order and profile ids, with a link back to
 * the Order.
 */
using Newtonsoft.Json;

namespace ObviNo.Connectors45.ChannelAdvisor
{
    public class CustomField
    {
        public int FieldID { get; set; }
        public int OrderID { get; set; }
        public int ProfileID { get; set; }
        public string Value { get; set; }
        public Order Order { get; set; }
    }
}
