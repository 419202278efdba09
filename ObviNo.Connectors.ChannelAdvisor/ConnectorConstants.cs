namespace ObviNo.Connectors.ChannelAdvisor
{
    public class ConnectorConstants
    {
        // an object used to encapsulate Order data
        public const string ORDER = "Order";
        public const string ORDER_DESC = "Order";

        // Options for Order to make endpoint and query paramterequired
        public const string OPTION_ORDER_ENDPOINT = "OptionOrderEndpoint";
        public const string OPTION_ORDER_ID = "OptionOrderId";
    }
}
