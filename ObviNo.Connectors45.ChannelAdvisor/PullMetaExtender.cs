/*
 * Describes the connector to the platform: its icon, display name, reader options, and the meta
 * data document listing imports, records and fields. Setting ConnectorSettings for a new system
 * reloads that document and clears the per-record flags. Setting ImportType then fills blank field
 * descriptions from the field ids, once per import and record. ConnectorSettings must therefore be
 * set before ImportType or PermittedImports are used.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using Realisable.Connectors;
using Realisable.Data.Services;
using Realisable.Data.Transform;
using Realisable.JobDefinition;
using Realisable.Utils;
using Realisable.Utils.DTO;

namespace ObviNo.Connectors45.ChannelAdvisor
{
    public class PullMetaExtender : ICustomMetaExtender, ICustomReader
    {
        private SystemConnectorDTO _connectorSettings;
        private MetaDataDocument _metaDocument;
        private string _currentImportId;

        /// <summary>
        /// Keys are "importId-recordId"; an entry marks that record's descriptions as filled, so
        /// setting the same ImportType again skips it.
        /// </summary>
        private Dictionary<string, bool> _updateFlag = new Dictionary<string, bool>();

        public Bitmap ConnectorBitmap
        {
            // A new Bitmap is built from the embedded resource on every get, so each caller gets
            // its own instance.
            get
            {
                //use original picture for icon
                return
                    new Bitmap(ResourceHelper.GetEmbeddedResource("ChannelAdvisor.bmp", this.GetType().Assembly));
            }
        }

        public SystemConnectorDTO ConnectorSettings
        {
            get { return _connectorSettings; }
            set
            {
                // Only a first set or a change of SystemId reloads; a repeat set with the same
                // SystemId keeps the document and flags, and a null value throws once settings
                // exist.
                if (_connectorSettings == null || _connectorSettings.SystemId != value.SystemId)
                {
                    _connectorSettings = value;
                    // The flags are reset together with the document, because the fresh document's
                    // descriptions have not been filled yet.
                    _updateFlag = new Dictionary<string, bool>();
                    _metaDocument = PullConnectorMetaGatherer.RetrieveMetaDocument();
                }
            }
        }

        public List<string> CustomFieldAttributes
        {
            get { return new List<string>(); }
        }

        public List<string> CustomRecordAttributes
        {
            get { return new List<string>(); }
        }

        public string ImportType
        {
            get { return _currentImportId; }
            set
            {
                _currentImportId = value;

                // The document is indexed by import id, giving that import's records.
                foreach (RecordAttributes recordAttributes in _metaDocument[_currentImportId])
                {
                    string recordKey = _currentImportId + "-" + recordAttributes.Id;
                    if (!_updateFlag.ContainsKey(recordKey) || !_updateFlag[recordKey])
                    {
                        var fields = recordAttributes.Fields;
                        foreach (FieldAttributes field in fields)
                        {
                            if (string.IsNullOrEmpty(field.Description))
                            {
                                // Only blank descriptions are filled, e.g. a field id
                                // "ShippingCost" gets the description "Shipping Cost".
                                field.Description = Helper.Wordify(field.Id);
                            }
                        }
                        _updateFlag.Add(recordKey, true);
                    }
                }
            }
        }

        public MetaDataDocument MetaDataDocument
        {
            get { return _metaDocument; }
        }

        public List<SystemImport> PermittedImports
        {
            get
            {
                if (_connectorSettings == null)
                {
                    // This guard keeps callers from reading imports before a document has been
                    // loaded.
                    throw new InvalidOperationException("SystemConnector has not been set.");
                }
                // A new list is returned, so adding or removing entries does not change the
                // document.
                return new List<SystemImport>(_metaDocument);
            }
        }

        public string PrettifiedConnectorName(string language)
        {
            return "Channel Advisor";
        }

        public IList<ReaderOption> GetReaderOptions(string language)
        {
            // Three options, in this order: endpoint, single order id and record limit; the
            // language is ignored and the labels are fixed English.
            IList<ReaderOption> options = new List<ReaderOption>();

            options.Add(new ReaderOption("OptionOrderEndpoint", "Order Endpoint - Defaults to \"Orders\""));
            options.Add(new ReaderOption("OptionOrderId", "Single Order Id - Will override Order Endpoint Option"));
            options.Add(new ReaderOption("OptionRecordLimit", "Record Limit"));

            return options;
        }

        /// <summary>
        /// No checks are made, so any option values are accepted.
        /// </summary>
        public void ValidateSettings(TransformDefinition transformDefinition, IList<ReaderOption> options, string[] optionValues)
        {
        }
    }
}
