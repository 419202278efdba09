/*
 * Holds the fixed display names, icons and metadata file names for the pull and push connectors,
 * and the keys and descriptions for the order options.
 */
namespace ObviNo.Connectors.ChannelAdvisor
{
	class Constants
	{
		public const string PULL_CONNECTOR_NAME = "Channel Advisor";
		public const string PULL_CONNECTOR_ICON = "ChannelAdvisor.bmp";
		public const string PULL_META_DOCUMENT = "PullMetaConnectorSource.xml";
        
		/// <summary>
		/// The push connector reuses the pull connector's display name and icon.
		/// </summary>
		public const string PUSH_CONNECTOR_NAME = "Channel Advisor";
		public const string PUSH_CONNECTOR_ICON = "ChannelAdvisor.bmp";
		public const string PUSH_META_DOCUMENT = "PushMetaDocument.xml";

		public const string ORDER = "Order";
		public const string ORDER_DESC = "Order";
		public const string OPTION_ORDER_ENDPOINT = "OptionOrderEndpoint";
		public const string OPTION_ORDER_ENDPOINT_DESC = "Order Endpoint - Defaults to \"Orders\"";
		/// <summary>
		/// Its description says a single order id takes precedence over the endpoint option.
		/// </summary>
		public const string OPTION_ORDER_ID = "OptionOrderId";
		public const string OPTION_ORDER_ID_DESC = "Single Order Id - Will override Order Endpoint Option";
		public const string OPTION_RECORD_LIMIT = "OptionRecordLimit";
		public const string OPTION_RECORD_LIMIT_DESC = "Record Limit";
	}
}
