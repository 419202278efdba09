namespace ObviNo.Connectors45.ChannelAdvisor
{
    /// <summary>
    /// Codes to distinguish between order and line item flags.
    /// </summary>
    public enum FlagTypeEnum
    {
        /// <summary>
        /// Not Specified.
        /// </summary>
        NotSpecified = -9999,

        /// <summary>
        /// Item Copied.
        /// </summary>
        ItemCopied = -2,

        /// <summary>
        /// Exclamation Point.
        /// </summary>
        ExclamationPoint = -1,

        /// <summary>
        /// No Flag.
        /// </summary>
        NoFlag = 0,

        /// <summary>
        /// Red Flag.
        /// </summary>
        RedFlag = 1,

        /// <summary>
        /// Question Mark.
        /// </summary>
        QuestionMark = 2,

        /// <summary>
        /// Not Available.
        /// </summary>
        NotAvailable = 3,

        /// <summary>
        /// Price.
        /// </summary>
        Price = 4,

        /// <summary>
        /// Yellow Flag.
        /// </summary>
        YellowFlag = 5,

        /// <summary>
        /// Green Flag.
        /// </summary>
        GreenFlag = 6,

        /// <summary>
        /// Blue Flag.
        /// </summary>
        BlueFlag = 7,
    }
}
