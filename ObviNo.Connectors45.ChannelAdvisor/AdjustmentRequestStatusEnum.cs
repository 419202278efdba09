namespace ObviNo.Connectors45.ChannelAdvisor
{
    /// <summary>
    /// Represents the current state of the adjustment from tender through resolution.
    /// </summary>
    public enum AdjustmentRequestStatusEnum
    {
        /// <summary>
        /// Error.
        /// </summary>
        Error = -1,

        /// <summary>
        /// Submitted But Not Yet Processed.
        /// </summary>
        SubmittedNotProcessed = 0,

        /// <summary>
        /// New RMA.
        /// </summary>
        NewRma = 1,

        /// <summary>
        /// Pending Approval.
        /// </summary>
        PendingApproval = 2,

        /// <summary>
        /// Processing Approval.
        /// </summary>
        ProcessingApproval = 3,

        /// <summary>
        /// Ready For Return.
        /// </summary>
        ReadyForReturn = 4,

        /// <summary>
        /// Pending Return.
        /// </summary>
        PendingReturn = 5,

        /// <summary>
        /// Pending Rejection.
        /// </summary>
        PendingRejection = 7,

        /// <summary>
        /// Processing Rejection.
        /// </summary>
        ProcessingRejection = 8,

        /// <summary>
        /// Processed Not Acknowledged.
        /// </summary>
        ProcessedNotAcknowledged = 10,

        /// <summary>
        /// Pending Return Rejection.
        /// </summary>
        PendingReturnRejection = 11,

        /// <summary>
        /// Processing Return Rejection.
        /// </summary>
        ProcessingReturnRejection = 12,

        /// <summary>
        /// Acknowledged post-processing is not complete.
        /// </summary>
        AcknowledgedPostProcessingNotComplete = 20,

        /// <summary>
        /// Post Processing Complete.
        /// </summary>
        PostProcessingComplete = 30,

        /// <summary>
        /// Rejection Complete.
        /// </summary>
        RejectionCompleted = 31,

        /// <summary>
        /// Information Only.
        /// </summary>
        InformationOnly = 32,

        /// <summary>
        /// No Change.
        /// </summary>
        NoChange = -9999,
    }
}
