using Realisable.Connectors;
using Realisable.Utils;
using Realisable.Utils.DTO;
using System;
using System.Collections.Generic;

namespace ObviNo.Connectors45.ChannelAdvisor
{
    /// <summary>
    /// ChannelAdvisor Connector Push Meta Data Extender class.
    /// </summary>
    /// <remarks>
    /// Separate Extender Classes for Pull/Push as the meta data will be different. 
    /// </remarks>
    public class PushMetaExtender : ICustomMetaExtender
    {
        #region Private Fields

        /// <summary>The connector settings</summary>
        private SystemConnectorDTO _connectorSettings;

        /// <summary>The Meta Data document</summary>
        private MetaDataDocument _metaDocument;

        /// <summary>The current import type</summary>
        private string _currentImportId;

        /// <summary>
        /// List of fields that can be updated.
        /// </summary>
        private Dictionary<string, bool> _updateFlag = new Dictionary<string, bool>();

        #endregion

        /// <summary>
        /// The metadata is loaded once, from the embedded PushMetaDocument.xml, when the extender
        /// is created.
        /// </summary>
        public PushMetaExtender()
        {
            _metaDocument = new MetaDataDocument(ResourceHelper.GetEmbeddedResource("PushMetaDocument.xml", this.GetType().Assembly));
        }

        #region ICustomMetaExtender Implementation

        /// <summary>
        /// Gets the Connector representation as a Bitmap.
        /// </summary>
        public System.Drawing.Bitmap ConnectorBitmap
        {
            get
            {
                // A new Bitmap is created on every read, so callers own it and should dispose of
                // it.
                return new System.Drawing.Bitmap(ResourceHelper.GetEmbeddedResource("ChannelAdvisor.bmp", this.GetType().Assembly));
            }
        }

        /// <summary>
        /// Get / Sets the current Connector Settings.
        /// </summary>
        public SystemConnectorDTO ConnectorSettings
        {
            get
            {
                return _connectorSettings;
            }
            set
            {
                this._connectorSettings = value;
            }
        }

        /// <summary>
        /// List of Custom Fields.
        /// </summary>
        public List<string> CustomFieldAttributes
        {
            // A new empty list is returned on each read, so adding to it has no effect.
            get { return new List<string>(); }
        }

        /// <summary>
        /// List of Custom Records.
        /// </summary>
        public List<string> CustomRecordAttributes
        {
            get { return new List<string>(); }
        }

        /// <summary>
        /// The Importer Type that we are extending.
        /// </summary>
        public string ImportType
        {
            get
            {
                return this._currentImportId;
            }
            set
            {
                this._currentImportId = value;
            }
        }

        /// <summary>
        /// The Meta Data Definition of the Connector.
        /// </summary>
        public MetaDataDocument MetaDataDocument
        {
            get { return _metaDocument; }
        }

        /// <summary>
        /// List of Permitted Imports.
        /// </summary>
        public List<SystemImport> PermittedImports
        {
            get
            {
                // ConnectorSettings must be assigned before the permitted imports are requested.
                if (_connectorSettings == null)
                {
                    throw new InvalidOperationException("SystemConnector has not been set.");
                }

                // The permitted imports are copied into a new list, so callers cannot change the
                // metadata document through it.
                return new List<SystemImport>(_metaDocument);
            }
        }

        /// <summary>
        /// Returns the simple name of the Connector.
        /// </summary>
        public string PrettifiedConnectorName(string language)
        {
            return "Channel Advisor";
        }
        #endregion
    }
}
