namespace ObviNo.Connectors45.ChannelAdvisor
{
    /// <summary>
    /// Represents the checkout status of the order.
    /// </summary>
    public enum OrderCheckoutStatusEnum
    {
        /// <summary>
        /// Not Visited.
        /// </summary>
        NotVisited = 0,

        /// <summary>
        /// Completed.
        /// </summary>
        Completed = 1,

        /// <summary>
        /// Visited.
        /// </summary>
        Visited = 2,

        /// <summary>
        /// Completed And Visited.
        /// </summary>
        CompletedAndVisited = 3,

        /// <summary>
        /// Disabled.
        /// </summary>
        Disabled = 4,

        /// <summary>
        /// Completed Offline.
        /// </summary>
        CompletedOffline = 8,

        /// <summary>
        /// On Hold.
        /// </summary>
        OnHold = 16,
    }
}
