using Realisable.Data.Transform;
using Realisable.Utils.DTO;
using System;
using Realisable.Resources;
using System.Collections.Generic;

namespace ObviNo.Connectors45.ChannelAdvisor
{
    /// <summary>
    /// Creates one shipment for each incoming transaction, keyed by the order id.
    /// </summary>
    class PushDataShipment : IImportProcess, IDisposable
    {
        #region Constants

        /// <summary>
        /// The Main Entity Type.
        /// </summary>
        private const string ENTITY = "Shipment";

        /// <summary>
        /// The Entity Description.
        /// </summary>
        private const string ENTITY_DESC = "Shipment";

        /// <summary>
        /// The Entity Id Field.
        /// </summary>
        private const string ENTITY_ID_FIELD = "OrderID";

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
            // An empty iterator does nothing, with no check on the record type.
            if (!_iterator.EOF)
            {
                int transactionCount = 0;

                while (_iterator.Read())
                {
                    var currentTransaction = _iterator.Item();

                    // Only the first transaction's type is checked; later transactions are taken
                    // as they come.
                    if (transactionCount == 0)
                    {
                        if (currentTransaction.TransactionId != ENTITY)
                            throw new Exception(string.Format("Invalid Data Structure. The {0} Import does not contain a [{1}] record.", ENTITY_DESC, ENTITY));
                    }

                    // OnProcess is logged before the attempt, so the record is audited even if
                    // creating the shipment fails.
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
                // A missing or unset OrderID is thrown into the catch below, so it is handled by
                // the error policy and does not end the job on its own.
                if (!transaction.HasField(ENTITY_ID_FIELD) || !transaction.IsFieldSet(ENTITY_ID_FIELD))
                    throw new Exception(string.Format("'{0}' field not set.", ENTITY_ID_FIELD));

                // Order Id is critical.
                int orderId = int.Parse(transaction.GetValue(ENTITY_ID_FIELD).ToString());

                // Copy all values from the iMan Transaction.
                var shipment = Helper.BuildDictionary<Shipment>(transaction);

                // Not needed.
                shipment.Remove(ENTITY_ID_FIELD);

                // Create The Shipment.
                _client.CreateShipment(orderId, shipment);

                // OnInsert is recorded only after CreateShipment returns without throwing.
                _wrapper.AuditController.OnInsert(_transformId, transaction);
            }
            catch (Exception e)
            {
                string message = string.Format("Error whilst processing {0} record.", ENTITY);
                switch (_errAction)
                {
                    case (eTransformErrorAction.Abort):
                        _wrapper.LogError(transaction, e, string.Format("{0}  The entry will be discarded.", message));
                        // Under Abort, the error is logged first and then rethrown, which stops
                        // the whole import loop.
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
                        // Under Skip, the error is logged and processing moves on to the next
                        // transaction.
                        break;
                }
            }
        }

        #endregion

        #region IDisposable Implementation

        /// <summary>
        /// Setting obj to null only clears the local parameter, not the caller's reference.
        /// </summary>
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
        ~PushDataShipment()
        {
            // Do not re-create Dispose clean-up code here.
            // Calling Dispose(false) is optimal in terms of
            // readability and maintainability.
            Dispose(false);
        }
        #endregion
    }
}
