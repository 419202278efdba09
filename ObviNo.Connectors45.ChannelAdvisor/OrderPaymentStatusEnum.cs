namespace ObviNo.Connectors45.ChannelAdvisor
{
    /// <summary>
    /// Represents the current payment status of an order.
    /// </summary>
    public enum OrderPaymentStatusEnum
    {
        /// <summary>
        /// Not Yet Submitted.
        /// </summary>
        NotYetSubmitted = 0,

        /// <summary>
        /// Cleared.
        /// </summary>
        Cleared = 1,

        /// <summary>
        /// Submitted.
        /// </summary>
        Submitted = 2,

        /// <summary>
        /// Failed.
        /// </summary>
        Failed = 4,

        /// <summary>
        /// Deposited.
        /// </summary>
        Deposited = 8,
    }
}
