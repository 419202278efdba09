using ObviNo.Connectors45.ChannelAdvisor;
using Realisable.Data.Transform;
using Realisable.Utils;
using Realisable.Utils.DTO;
using System;
using System.Collections.Generic;
using Realisable.Resources;

namespace ObviNo.Connectors45.ChannelAdvisor
{
    /// <summary>
    /// Updates existing orders from transactions keyed by ID, then applies the optional exported,
    /// not-exported and shipped flags.
    /// </summary>
    class PushDataOrder : IImportProcess, IDisposable
    {
        #region Constants

        /// <summary>
        /// The Main Entity Type.
        /// </summary>
        private const string ENTITY = "Order";

        /// <summary>
        /// The Entity Description.
        /// </summary>
        private const string ENTITY_DESC = "Order";

        /// <summary>
        /// The Entity Id Field.
        /// </summary>
        private const string ENTITY_ID_FIELD = "ID";

        /// <summary>
        /// Field used to States whether the Order has been Exported.
        /// </summary>
        /// <remarks>We need to turn this on.</remarks>
        private const string MARK_ORDER_EXPORTED_FIELD = "MarkOrderExported";

        /// <summary>
        /// Field used to States whether the Order has been Not Exported.
        /// </summary>
        /// <remarks>We need to turn this off.</remarks>
        private const string MARK_ORDER_NOT_EXPORTED_FIELD = "MarkOrderNotExported";

        /// <summary>
        /// Field used to States whether the Order has been shipped.
        /// </summary>
        /// <remarks>We need to turn this on.</remarks>
        private const string MARK_ORDER_SHIPPED_FIELD = "MarkOrderShipped";

        #endregion

        #region Private Fields

        /// <summary>
        /// The Transform Id.
        /// </summary>
        private string _transformId;

        /// <summary>
        /// The Transaction Iterator.
        /// </summary>
        private TransactionIterator _iterator;

        /// <summary>
        /// The Update Operation.
        /// </summary>
        private eERPUpdateOperation _updateOp;

        /// <summary>
        /// The Error Action.
        /// </summary>
        private eTransformErrorAction _errAction;

        /// <summary>
        /// The Import Helper.
        /// </summary>
        private ImportHelper _wrapper;

        /// <summary>
        /// The System Connector DTO object.
        /// </summary>
        private SystemConnectorDTO _system;

        /// <summary>
        /// The Transform Audit Controlller.
        /// </summary>
        private ITransformAuditController _auditController;

        /// <summary>
        /// The Client Object.
        /// </summary>
        private Client _client;

        #endregion

        #region Implementation of IImportProcess

        public void Initialise(string transformId, TransactionIterator iterator, eERPUpdateOperation updateOperation, eTransformErrorAction errorAction, ImportHelper wrapper, SystemConnectorDTO system, ITransformAuditController auditController)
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
            if (!_iterator.EOF)
            {
                int transactionCount = 0;

                while (_iterator.Read())
                {
                    var currentTransaction = _iterator.Item();

                    if (transactionCount == 0)
                    {
                        // Only the first transaction must be an Order record; later ones are not
                        // checked.
                        if (currentTransaction.TransactionId != ENTITY)
                            throw new Exception(string.Format("Invalid Data Structure. The {0} Import does not contain a [{1}] record.", ENTITY_DESC, ENTITY));
                    }

                    _wrapper.AuditController.OnProcess(_transformId, currentTransaction);

                    CreateEntry(currentTransaction);

                    transactionCount++;
                }
            }
        }

        /// <summary>
        /// Add a new Entry to the System based on the current iManExpert Transaction.
        /// </summary>
        /// <param name="transaction">The current iMan Transaction.</param>
        private void CreateEntry(Transaction transaction)
        {
            try
            {
                // A missing or unset ID goes to the catch, where the error policy decides what
                // happens.
                if (!transaction.HasField(ENTITY_ID_FIELD) || !transaction.IsFieldSet(ENTITY_ID_FIELD))
                    throw new Exception(string.Format("'{0}' field not set.", ENTITY_ID_FIELD));

                // Order Id is critical.
                int orderId = int.Parse(transaction.GetValue(ENTITY_ID_FIELD).ToString());

                // Copy all values from the iMan Transaction.
                var order = Helper.BuildDictionary<Order>(transaction);

                // Not needed.
                order.Remove(ENTITY_ID_FIELD);

                // Do the Update.
                _client.UpdateOrder(orderId, order);

                // Do additional actions based on the Transaction Field Values.
                if (transaction.HasField(MARK_ORDER_EXPORTED_FIELD) && transaction.IsFieldSet(MARK_ORDER_EXPORTED_FIELD))
                {
                    bool exportOrder;
                    // A flag value that is not a boolean, such as "yes", is silently ignored; only
                    // true triggers the call.
                    if (bool.TryParse(transaction.GetValue(MARK_ORDER_EXPORTED_FIELD).ToString(), out exportOrder))
                    {
                        if (exportOrder)
                            _client.ExportOrder(orderId);
                    }
                }
                // The exported and not-exported flags are handled independently, so if both are
                // true, ExportOrder runs and then UnExportOrder runs.
                if (transaction.HasField(MARK_ORDER_NOT_EXPORTED_FIELD) && transaction.IsFieldSet(MARK_ORDER_NOT_EXPORTED_FIELD))
                {
                    bool doNotExportOrder;
                    if (bool.TryParse(transaction.GetValue(MARK_ORDER_NOT_EXPORTED_FIELD).ToString(), out doNotExportOrder))
                    {
                        if (doNotExportOrder)
                            _client.UnExportOrder(orderId);
                    }
                }
                // Each flag call runs after the order update, so a failure here leaves that update
                // already applied but sends the record to the catch.
                if (transaction.HasField(MARK_ORDER_SHIPPED_FIELD) && transaction.IsFieldSet(MARK_ORDER_SHIPPED_FIELD))
                {
                    bool shipOrder;
                    if (bool.TryParse(transaction.GetValue(MARK_ORDER_SHIPPED_FIELD).ToString(), out shipOrder))
                    {
                        if (shipOrder)
                            _client.ShipOrder(orderId);
                    }
                }

                // OnUpdate is recorded only when the update and every flag call have succeeded.
                _wrapper.AuditController.OnUpdate(_transformId, transaction);
            }
            catch (Exception e)
            {
                string message = string.Format("Error whilst processing {0} record.", ENTITY);
                switch (_errAction)
                {
                    case (eTransformErrorAction.Abort):
                        _wrapper.LogError(transaction, e, string.Format("{0}  The entry will be discarded.", message));
                        throw;
                    case (eTransformErrorAction.Retry):
                        _wrapper.LogError(transaction, e, string.Format("{0}  The entry will attempt to re-save.", message));
                        // Under Retry, the calls to the service are made once more; a second
                        // failure is logged and the entry discarded, as under Skip.
                        _errAction = eTransformErrorAction.Skip;
                        CreateEntry(transaction);
                        _errAction = eTransformErrorAction.Retry;
                        break;
                    case (eTransformErrorAction.Skip):
                        _wrapper.LogError(transaction, e, string.Format("{0}  The entry will be discarded.", message));
                        break;
                }
            }
        }

        #endregion

        #region IDisposable Implementation

        private void DisposeObj(IDisposable obj)
        {
            if (obj != null)
            {
                obj.Dispose();
                obj = null;
            }
        }

        /// <summary>
        /// Implementation of IDisposable
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                // called via myClass.Dispose(). 
                // OK to use any private object references
            }
        }

        // Use C# destructor syntax for finalization code.
        // This destructor will run only if the Dispose method 
        // does not get called.
        ~PushDataOrder()
        {
            // Do not re-create Dispose clean-up code here.
            // Calling Dispose(false) is optimal in terms of
            // readability and maintainability.
            Dispose(false);
        }
        #endregion
    }
}
