/*
 * Shared string constants for the Channel Advisor pull and push connectors. They cover the display
 * names and icon file, the metadata-document file names, the XML element names for order records
 * and their parts, and the option keys, each paired with the description shown to users.
 */
using System;

namespace ObviNo.Connectors45.ChannelAdvisor
{
    class Constants
    {
        /*************************************
         * PULL CONNECTORS PROGRAM SETTINGS 
         * */
        public const string PULL_CONNECTOR_NAME     = "Channel Advisor";
        /// <summary>
        /// Pull and push use the same icon file name.
        /// </summary>
        public const string PULL_CONNECTOR_ICON     = @"ChannelAdvisor.bmp";

        /*************************************
         * PULL CONNECTORS METADOCUMENT
         * */
        public const string PULL_META_DOCUMENT      = @"PullMetaConnectorSource.xml";

        /*************************************
         * PUSH CONNECTORS METADOCUMENT
         * */
        public const string PUSH_META_DOCUMENT      = @"PushMetaDocument.xml";

        /*************************************
         * PUSH CONNECTORS PROGRAM SETTINGS 
         * */
        public const string PUSH_CONNECTOR_NAME     = "Channel Advisor";
        public const string PUSH_CONNECTOR_ICON     = @"ChannelAdvisor.bmp";

        /*******************************
         * XML CONSTANTS
         * */
        public const string ORDER = @"Order";
        /// <summary>
        /// Order's display description is the same text as its element name, while OrderItem has
        /// the spaced form "Order Item".
        /// </summary>
        public const string ORDER_DESC = @"Order";
        public const string ORDER_ITEM = @"OrderItem";
        public const string ORDER_ITEM_DESC = @"Order Item";
        public const string ORDER_FULFILLMENT = @"Fulfillment";
        public const string ORDER_FULFILLMENT_ITEM = @"FulfillmentItem";
        public const string ORDER_ADJUSTMENT = @"OrderAdjustment";
        public const string ORDER_ITEM_PROMOTION = @"OrderItemPromotion";
        public const string ORDER_ITEM_ADJUSTMENT = @"OrderItemAdjustment";

        /// <summary>
        /// Each OPTION_* key pairs with a *_DESC constant that holds its user-facing label.
        /// </summary>
        public const string OPTION_ORDER_ENDPOINT = "OptionOrderEndpoint";
        /// <summary>
        /// In this verbatim string each doubled quote gives one literal quote, so the label shows
        /// "Orders" in quotes.
        /// </summary>
        public const string OPTION_ORDER_ENDPOINT_DESC = @"Order Endpoint - Defaults to ""Orders""";

        public const string OPTION_ORDER_ID = "OptionOrderId";
        /// <summary>
        /// The label tells users that a single order id takes precedence over the endpoint option.
        /// </summary>
        public const string OPTION_ORDER_ID_DESC = @"Single Order Id - Will override Order Endpoint Option";

        public const string OPTION_RECORD_LIMIT = @"OptionRecordLimit";
        public const string OPTION_RECORD_LIMIT_DESC = @"Record Limit";
    }
}
