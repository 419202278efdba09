/*
 * Entry point the platform calls to push records out. Initialise only stores its arguments.
 * Process then reads the transform's import type, creates the matching writer for orders or
 * shipments, passes it the stored settings with a new ImportHelper, and lets it consume the
 * iterator. The writer is disposed in a finally block whether it succeeds or throws.
 */
using System;
using Realisable.Data.Transform;
using Realisable.JobDefinition;
using Realisable.Utils;
using Realisable.Resources;
using Realisable.Utils.DTO;
using System.Diagnostics;

namespace ObviNo.Connectors.ChannelAdvisor
{
  public class PushDataInterop : ITransformProcess, IDisposable
  {
    private TransformDefinition _transformDef;
    private TransactionIterator _iterator;
    private Boolean _testMode;
    private eTransformErrorAction _errAction;
    private eERPUpdateOperation _updateOperation;
    private SystemConnectorDTO _system;
    private ITransformAuditController _auditController;

    #region ITransformProcess Members

    public void Initialise(
      TransformDefinition transformDef,
      TransactionIterator iterator,
      Boolean testMode,
      eTransformErrorAction errAction,
      eERPUpdateOperation updateOperation,
      SystemConnectorDTO system,
      ITransformAuditController auditController)
    {
      _transformDef = transformDef;
      _iterator = iterator;
      _testMode = testMode;
      _errAction = errAction;
      _updateOperation = updateOperation;
      _system = system;
      _auditController = auditController;
    }

    public void Process()
    {
      IImportProcess importObj = null;
      try
      {
        // A new helper for each run ties logging and auditing to this transform's id.
        ImportHelper wrapper = new ImportHelper(_transformDef.TransformId, _auditController);
        // The writer is created inside the try, so an unsupported type throws with importObj still
        // null and finally has nothing to dispose.
        importObj = CreateImportObject();
        importObj.Initialise(
          _transformDef.TransformId,
          _iterator,
          _updateOperation,
          _errAction,
          wrapper,
          _system,
          _auditController);
        importObj.CreateTransactions();
      }
      finally
      {
        // Only writers that implement IDisposable are disposed.
        if (importObj != null && importObj is IDisposable)
        {
          ((IDisposable)importObj).Dispose();
          importObj = null;
        }
      }
    }

    #endregion

    #region IDisposable Members

    public void Dispose()
    {
      Dispose(true);
      GC.SuppressFinalize(this);
    }

    protected virtual void Dispose(bool disposing)
    {
    }

    private IImportProcess CreateImportObject()
    {
      // The import type option text is converted to the enum; any type other than Order or
      // Shipment ends in NotImplementedException.
      ImportTypeEnum importType = Converter.ConvertTo<ImportTypeEnum>(_transformDef.Options.GetProperty<string>(
        GlobalResources.SYS_CONNECT_TRAN_TYPE_OPT));

      switch(importType)
      {
        case ImportTypeEnum.Order:
          return new PushDataOrder();

        case ImportTypeEnum.Shipment:
          return new PushDataShipment();

        default:
          throw new NotImplementedException("Import type not supported.");
      }
    }

    /// <summary>
    /// The finalizer calls Dispose(false), which is empty here, unless Dispose has already
    /// suppressed finalization.
    /// </summary>
    ~PushDataInterop()
    {
      Dispose(false);
    }

    #endregion
  }
}
