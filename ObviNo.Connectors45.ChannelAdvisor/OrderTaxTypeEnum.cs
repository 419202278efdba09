namespace ObviNo.Connectors45.ChannelAdvisor
{
    /// <summary>
    /// Codes to distinguish between the different types of tax settings a seller may have.
    /// </summary>
    public enum OrderTaxTypeEnum
    {
        /// <summary>
        /// No Tax.
        /// </summary>
        NoTax = 0,

        /// <summary>
        /// Standard.
        /// </summary>
        Standard = 1,

        /// <summary>
        /// Exclusive VAT.
        /// </summary>
        ExclusiveVat = 2,

        /// <summary>
        /// Inclusive VAT.
        /// </summary>
        InclusiveVat = 3,
    }
}
