/*
 * Describes the connector to the platform: its icon, its display name, the imports it permits and
 * the reader options it offers. Setting ConnectorSettings for a new system reloads the metadata
 * document and clears the per-import tracking. ImportType must be set after that, because it
 * indexes that document; it fills empty field descriptions with wordified ids once for each import
 * and record pair. PermittedImports throws until settings have been given.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using Realisable.Connectors;
using Realisable.JobDefinition;
using Realisable.Utils;
using Realisable.Utils.DTO;

namespace ObviNo.Connectors.ChannelAdvisor
{
  public class PullMetaExtender : 
    ICustomMetaExtender, 
    ICustomReader
  {
    private SystemConnectorDTO _connectorSettings;
    private MetaDataDocument _metaDocument;
    private string _currentImportId;
    /// <summary>
    /// Keys take the form "importId-recordId"; an entry means that record's descriptions are
    /// already filled.
    /// </summary>
    private Dictionary<String, bool> _updateFlag = new Dictionary<string, bool>();

    #region ICustomMetaExtender Members

    public Bitmap ConnectorBitmap
    {
      get
      {
        // The icon is decoded from an embedded resource on every read, so each get returns a new
        // Bitmap.
        System.IO.Stream bitmapStream = ResourceHelper.GetEmbeddedResource("ChannelAdvisor.bmp", this.GetType().Assembly);
        return new Bitmap(bitmapStream);
      }
    }

    public SystemConnectorDTO ConnectorSettings 
    { 
      get { return _connectorSettings; }
      set
      {
        // The same SystemId keeps the loaded metadata and flags; value must not be null, because
        // its SystemId is read.
        if (_connectorSettings == null || _connectorSettings.SystemId != value.SystemId)
        {
          _connectorSettings = value;
          _updateFlag = new Dictionary<string, bool>();
          _metaDocument = PullConnectorMetaGatherer.RetrieveMetaDocument();
        }
      }
    }

    public List<string> CustomFieldAttributes
    {
      get
      {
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
      get { return _currentImportId; }
      set
      {
        _currentImportId = value;
        // The metadata is loaded only by the ConnectorSettings setter, so that setter must run
        // before this one.
        foreach (RecordAttributes record in _metaDocument[_currentImportId])
        {
          // Ensure Metadata only extended once per type
          var keyUpdateFlag = String.Format("{0}-{1}", _currentImportId, record.Id);
          if (_updateFlag.ContainsKey(keyUpdateFlag) == false ||
            _updateFlag[keyUpdateFlag] == false)
          {
            foreach (FieldAttributes fld in record.Fields)
            {
              if (string.IsNullOrEmpty(fld.Description))
              {
                // For example, an id "OrderItemID" gets the description "Order Item ID".
                fld.Description = Helper.Wordify(fld.Id);
              }
            }

            // Ensure doesn't run again for this import type
            _updateFlag.Add(keyUpdateFlag, true);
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
          throw new InvalidOperationException("SystemConnector has not been set.");
        }

        // The list is new on each call, although its items are the document's own objects.
        return new List<SystemImport>(_metaDocument);
      }
    }

    public string PrettifiedConnectorName(string language)
    {
      return "Channel Advisor";
    }
    
    #endregion

    public IList<ReaderOption> GetReaderOptions(string language)
    {
      IList<ReaderOption> options = new List<ReaderOption>();
      // These option ids must match the names PullDataInterop reads in GetReaderOptions.
      options.Add(new ReaderOption("OptionOrderEndpoint", "Order Endpoint - Defaults to \"Orders\""));
      options.Add(new ReaderOption("OptionOrderId", "Single Order Id - Will override Order Endpoint Option"));
      options.Add(new ReaderOption("OptionRecordLimit", "Record Limit"));
      return options;
    }

    public void ValidateSettings(TransformDefinition transformDefinition, IList<ReaderOption> options, string[] optionValues)
    {
    }
  }
}
