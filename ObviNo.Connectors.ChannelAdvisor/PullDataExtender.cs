/*
 * Describes the ChannelAdvisor reader to the platform: its name, icon, reader options and the
 * imports listed in the pull meta document. Setting ConnectorSettings loads that document and
 * resets the per-record flags whenever the system changes. Setting ImportType then fills in blank
 * field descriptions for that import's records from their camel-case ids, once per record.
 * ConnectorSettings must be set first, because PermittedImports, MetaDataDocument and ImportType
 * all read the loaded document.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json.Linq;
using Realisable.Connectors;
using Realisable.Utils;
using Realisable.Utils.DTO;
using System.Drawing;

namespace ObviNo.Connectors.ChannelAdvisor
{
    public partial class PullDataExtender : ICustomMetaExtender, ICustomReader
    {
        private const string CONNECTOR_NAME = "Channel Advisor Reader";
        private const string CONNECTOR_BITMAP = "ChannelAdvisor.bmp";
        private const string META_DOCUMENT = "PushMetaDocument.xml";

        /// <summary>
        /// Keys have the form importId-entryId. A true value means that entry's descriptions have
        /// already been filled.
        /// </summary>
        private Dictionary<string,bool> _updateFlag = new Dictionary<string,bool>();
        private String _currentImportId;
        private Realisable.Connectors.MetaDataDocument _metaDocument;
        private SystemConnectorDTO _connectorSettings;
        public string PrettifiedConnectorName(string language)
        {
            return CONNECTOR_NAME;
        }

        /// <summary>
        /// A new Bitmap is built from the embedded resource on every read.
        /// </summary>
        public Bitmap ConnectorBitmap
        {
            get
            {
                return new Bitmap(ResourceHelper.GetEmbeddedResource(CONNECTOR_BITMAP, GetType().Assembly));
            }
        }

        public List<string> CustomRecordAttributes
        {
            get { return new List<string>(); }
        }

        public List<string> CustomFieldAttributes
        {
            get { return new List<string>(); }
        }

        public SystemConnectorDTO ConnectorSettings
        {
            get { return _connectorSettings; }
            // Settings for the same SystemId keep the loaded document and flags. A different
            // system reloads the document and clears the flags.
            set
            {
                if (_connectorSettings == null || _connectorSettings.SystemId != value.SystemId)
                {
                    _updateFlag = new Dictionary<string, bool>();
                    _metaDocument = PullConnectorMetaGatherer.RetrieveMetaDocument();
                }
                _connectorSettings = value;
            }
        }

        public MetaDataDocument MetaDataDocument
        {
            get { return _metaDocument; }
        }

        /// <summary>
        /// Builds a new list from the meta document's entries on each read.
        /// </summary>
        public List<SystemImport> PermittedImports
        {
            get
            {
                if (_connectorSettings == null)
                    throw new Exception("SystemConnector has not been set.");
                return new List<SystemImport>(_metaDocument);
            }
        }

        public String ImportType
        {
            get { return _currentImportId; }
            // The connection is opened only when some record still needs descriptions, at most
            // once per set. It is closed in finally, even if filling throws.
            set
            {
                _currentImportId = value;
                
                var connectionOpened = false;
                try
                {
                    foreach (var fieldAttr in _metaDocument[_currentImportId])
                    {
                        var key = _currentImportId + "-" + fieldAttr.Id;
                        if (_updateFlag.ContainsKey(key) && _updateFlag[key])
                            continue;

                        if (!connectionOpened)
                        {
                            OpenConnection();
                            connectionOpened = true;
                        }


                        var fields = fieldAttr.Fields;
                        foreach (var field in fields)
                        {
                            // Descriptions that are already present are left alone.
                            if (!string.IsNullOrEmpty(field.Description))
                                continue;

                            // Inserts a space wherever a lowercase letter is followed by an
                            // uppercase one. ShippingCity becomes Shipping City, SiteOrderID
                            // becomes Site Order ID, and ID stays ID. Because prevChar starts at
                            // char.MinValue, no leading space is added.
                            var description = new System.Text.StringBuilder();
                            var prevChar = char.MinValue;
                            foreach (var currChar in field.Id)
                            {
                                if (char.IsLower(prevChar) && char.IsUpper(currChar))
                                {
                                    description.Append(' ');
                                }
                                description.Append(currChar);
                                prevChar = currChar;
                            }
                            field.Description = description.ToString();
                        }
                        // A record is flagged only after all its fields are filled, so a record
                        // that throws partway through is tried again on the next set.
                        _updateFlag.Add(key, true);
                    }
                }
                finally
                {
                    if (connectionOpened)
                        
                        CloseConnection();
                }
            }
        }

        public IList<ReaderOption> GetReaderOptions(string language)
        {
            IList<ReaderOption> default_list = new List<ReaderOption>();

            // Only the endpoint and single-id options are listed. Client gives the id precedence
            // over the endpoint.
            default_list.Add(new ReaderOption(ConnectorConstants.OPTION_ORDER_ENDPOINT, "Order Endpoint (Defaults to \"Orders\")"));
            default_list.Add(new ReaderOption(ConnectorConstants.OPTION_ORDER_ID, "Single Order Id - Will override Order Endpoint Option"));
            return default_list;  
        }

        /// <summary>
        /// Accepts any option values as they stand; nothing is checked here.
        /// </summary>
        public void ValidateSettings(Realisable.JobDefinition.TransformDefinition transformDefinition, IList<ReaderOption> options, string[] optionValues)
        {
            
        }

        #region Connection methods

        private void OpenConnection()
        {
  
        }

        private void CloseConnection()
        {

        }

        #endregion

    }
}
