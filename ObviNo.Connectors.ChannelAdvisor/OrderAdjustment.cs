/*
 * A cancellation, refund or dispute of a whole order.
 */
using System;

namespace ObviNo.Connectors.ChannelAdvisor
{
  public class OrderAdjustment
  {
    public int ID { get; set; }
    public int OrderID { get; set; }
    public AdjustmentReasonEnum Reason { get; set; }
    public AdjustmentTypeEnum Type { get; set; }
    public string Comment { get; set; }
    public DateTime? CreatedDateUtc { get; set; }
  }
}
