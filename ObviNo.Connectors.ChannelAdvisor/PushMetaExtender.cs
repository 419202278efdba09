/*
 * Describes the Channel Advisor connector through ICustomMetaExtender. The constructor loads the
 * embedded push metadata document once, and the properties expose that document, an icon, an
 * import-type string and the permitted imports built from it. ConnectorSettings must be assigned
 * before PermittedImports is read, or that getter throws.
 */
using System;
using System.Collections.Generic;

using System.Drawing;
using Realisable.Connectors;
using Realisable.Utils;
using Realisable.Utils.DTO;
using System.Reflection;

namespace ObviNo.Connectors.ChannelAdvisor
{
    public class PushMetaExtender : ICustomMetaExtender
    {
        #region Private Member Variables

        private SystemConnectorDTO              _connectorSettings  = null;
        private MetaDataDocument                _metaDocument       = null;
        private Dictionary<string, bool>        _updateFlag         = new Dictionary<string, bool>();
        /// <summary>
        /// Only stored and returned by ImportType; nothing here checks or parses it.
        /// </summary>
        private string                          _currentImportId;

        #endregion

        #region Construction

        /// <summary>
        /// Constructor
        /// </summary>
        public PushMetaExtender()
        {
            // Loaded once per instance, so every read of MetaDataDocument and PermittedImports
            // shares the same document.
            this._metaDocument = new MetaDataDocument(ResourceHelper.GetEmbeddedResource("PushMetaDocument.xml", this.GetType().Assembly));
        }

        #endregion

        #region Public Properties
        public Bitmap ConnectorBitmap
        {
            get
            {
                // Builds a new Bitmap from the embedded resource on each read, so each caller gets
                // its own image object.
                return new Bitmap(ResourceHelper.GetEmbeddedResource("ChannelAdvisor.bmp", this.GetType().Assembly));
            }
        }

        public SystemConnectorDTO ConnectorSettings
        {
            get
            {
                return _connectorSettings;
            }
            set
            {
                _connectorSettings = value;
            }
        }

        public List<string> CustomFieldAttributes
        {
            get
            {
                // A fresh empty list on each read, so items added by a caller are gone on the next
                // read.
                return new List<string>();
            }
        }

        public List<string> CustomRecordAttributes
        {
            get
            {
                return new List<string>();
            }
        }
        

        public string ImportType
        {
            get
            {
                return _currentImportId;
            }
            set
            {
                _currentImportId = value;
            }
        }

        public MetaDataDocument MetaDataDocument
        {
            get
            {
                return _metaDocument;
            }
        }

        public List<SystemImport> PermittedImports
        {
            get
            {
                if (this._connectorSettings == null)
                    throw new InvalidOperationException("SystemConnector has not been set.");

                // Copies the imports that the metadata document enumerates into a new list, so
                // adding to or removing from the result leaves the document as it was.
                return new List<SystemImport>(this._metaDocument);
            }
        }

        #endregion

        #region Public Class Methods

        /// <summary>
        /// Returns a system's "prettified" name.
        /// </summary>
        public string PrettifiedConnectorName(string language)
        {
            // The language argument is ignored; every language gets the same name.
            return "Channel Advisor";
        }

        #endregion
    }
}
