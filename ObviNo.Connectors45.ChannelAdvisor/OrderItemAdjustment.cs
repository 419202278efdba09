namespace ObviNo.Connectors45.ChannelAdvisor
{
    /// <summary>
    /// A cancellation, refund or dispute of one order line.
    /// </summary>
    public class OrderItemAdjustment
    {
        public int ID { get; set; }

        public int OrderItemID { get; set; }

        public int Quantity { get; set; }

        public AdjustmentReasonEnum Reason { get; set; }

        public AdjustmentTypeEnum Type { get; set; }

        public string Comment { get; set; }
    }
}
