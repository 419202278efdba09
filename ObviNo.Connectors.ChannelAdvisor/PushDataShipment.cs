/*
 * Sends each incoming Shipment transaction to the selling service through Client.
 * CreateTransactions reads the iterator in order, rejects the run if the first record is not a
 * Shipment, audits each record and hands it to CreateEntry. CreateEntry takes the integer OrderID,
 * builds a payload from the Shipment properties the record sets, without the id, posts it and
 * audits the insert. A failure is logged and then rethrown or passed over, depending on the error
 * action.
 */
using System;
using System.Collections.Generic;
using Realisable.Data.Transform;
using Realisable.Resources;
using Realisable.Utils;
using Realisable.Utils.DTO;

namespace ObviNo.Connectors.ChannelAdvisor
{
  internal class PushDataShipment : IImportProcess, IDisposable
  {
    const string ENTITY = "Shipment";
    const string ENTITY_DESC = "Shipment";
    /// <summary>
    /// This field must hold an integer; it picks the target order and is removed from the payload.
    /// </summary>
    const string ENTITY_ID_FIELD = "OrderID";
    
    private String _transformId;
    private TransactionIterator _iterator;
    private eERPUpdateOperation _updateOp;
    private eTransformErrorAction _errAction;
    private ImportHelper _wrapper;
    private SystemConnectorDTO _system;

    private ITransformAuditController _auditController;

    private Client _client;

    #region IImportProcess Members

    public void Initialise(
      String transformId,
      TransactionIterator iterator,
      eERPUpdateOperation updateOperation,
      eTransformErrorAction errorAction,
      ImportHelper wrapper,
      SystemConnectorDTO system,
      ITransformAuditController auditController)
    {
      _transformId = transformId;
      _iterator = iterator;
      _updateOp = updateOperation;
      _errAction = errorAction;
      _wrapper = wrapper;
      _system = system;
      _auditController = auditController;

      _client = new Client(system);
    }

    public void CreateTransactions()
    {
      // Loop through all source records.
      if (!_iterator.EOF)
      {
        int transactionCount = 0;
        // An iterator that is already at EOF does nothing and raises no error.
        while (_iterator.Read())
        {
          Transaction transaction = _iterator.Item();

          // Only the first record's transaction type is checked; later records are not.
          if (transactionCount == 0)
          {
            if (transaction.TransactionId != ENTITY)
            {
              throw new Exception(
                string.Format("Invalid Data Structure. The {0} Import does not contain a [{1}] record.", ENTITY, ENTITY));
            }
          }

          // Pass Item To Audit
          _wrapper.AuditController.OnProcess(_transformId, transaction);

          CreateEntry(transaction);

          transactionCount++;
        }
      }
    }

    #endregion

    #region Private Methods

    private void CreateEntry(Transaction transaction)
    {
      try
      {
        // Get Id
        if (!transaction.HasField(ENTITY_ID_FIELD) ||
            !transaction.IsFieldSet(ENTITY_ID_FIELD))
        {
          throw new Exception(
            String.Format("'{0}' field not set.", ENTITY_ID_FIELD));
        }

        // int.Parse throws on text such as "A12", and that failure goes to the catch below like
        // any other.
        int orderId = int.Parse(transaction.GetValue(ENTITY_ID_FIELD).ToString());

        // Get Dictionary
        Dictionary<string, object> shipment = Helper.BuildDictionary<Shipment>(transaction);
        // The order id is passed separately as orderId, so it is dropped from the payload if the
        // Shipment type also has such a property.
        shipment.Remove(ENTITY_ID_FIELD);

        // Create Shipment
        _client.CreateShipment(orderId, shipment);

        // Audit
        _wrapper.AuditController.OnInsert(_transformId, transaction);
      }
      catch (Exception ex)
      {
        string exceptionDesc = string.Format(
          "Error whilst processing {0} record.", ENTITY);

        // Abort logs and rethrows, which ends the run; Retry logs and then tries the entry once
        // more, as under Skip; Skip only logs. Any other value passes over the error without logging
        // it.
        switch (_errAction)
        {
          case eTransformErrorAction.Abort:
            _wrapper.LogError(transaction, ex,
              string.Format("{0}  The entry will be discarded.", exceptionDesc));
            // A bare throw keeps the original stack trace.
            throw;

          case eTransformErrorAction.Retry:
            _wrapper.LogError(transaction, ex,
              string.Format("{0}  The entry will attempt to re-save.", exceptionDesc));
            _errAction = eTransformErrorAction.Skip;
            CreateEntry(transaction);
            _errAction = eTransformErrorAction.Retry;
            break;

          case eTransformErrorAction.Skip:
            _wrapper.LogError(transaction, ex,
              string.Format("{0}  The entry will be discarded.", exceptionDesc));
            break;
        }
      }
    }

    #endregion

    #region IDisposable Members

    private void DisposeObj(IDisposable obj)
    {
      if (obj != null)
      {
        obj.Dispose();
        obj = null;
      }
    }

    public void Dispose()
    {
      Dispose(true);
      GC.SuppressFinalize(this);
    }

    protected virtual void Dispose(bool disposing)
    {
    }

    /// <summary>
    /// The finalizer runs Dispose(false) only if Dispose has not already suppressed finalization.
    /// </summary>
    ~PushDataShipment()
    {
      Dispose(false);
    }
    #endregion
  }
}
