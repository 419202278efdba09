/*
 * Holds one order-level adjustment as plain settable properties, with no logic of its own.
 */
using System;

namespace ObviNo.Connectors45.ChannelAdvisor
{
    /// <summary>
    /// A cancellation, refund or dispute of a whole order.
    /// </summary>
    public class OrderAdjustment
    {
        public int ID { get; set; }

        public int OrderID { get; set; }

        public AdjustmentReasonEnum Reason { get; set; }

        public AdjustmentTypeEnum Type { get; set; }

        public AdjustmentRequestStatusEnum RequestStatus { get; set; }

        public RestockStatusEnum RestockStatus { get; set; }

        public string Comment { get; set; }

        /// <summary>
        /// Nullable, so an adjustment without a creation date holds null rather than a default
        /// date.
        /// </summary>
        public DateTime? CreatedDateUtc { get; set; }
    }
}
