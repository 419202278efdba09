/*
 * Updates existing orders on the selling service from incoming Order transactions, one record at a
 * time. CreateTransactions checks that the first record is an Order, audits each record and passes
 * it to CreateEntry. CreateEntry sends the order's field values as an update, then applies any
 * export, unexport or ship mark that the record sets to true, and audits the update. Initialise
 * must run first, because it creates the Client that every call goes through. A failed entry is
 * logged and then rethrown, retried once or passed over, according to the error action.
 */
using System;
using Realisable.Data.Transform;
using Realisable.Connectors;
using Realisable.Utils;
using System.Resources;
using Realisable.Resources;
using System.Collections.Generic;
using ObviNo.Connectors.ChannelAdvisor;
using Realisable.Utils.DTO;

namespace ObviNo.Connectors.ChannelAdvisor
{
    class PushDataOrder : IImportProcess, IDisposable
    {
        private const string ENTITY = "Order";
        private const string ENTITY_DESC = "Order";

        /// <summary>
        /// This field must hold an integer; it selects the order to update and is removed from the
        /// payload.
        /// </summary>
        private const string ENTITY_ID_FIELD = "ID";
        /// <summary>
        /// These three fields are optional; each one triggers its call only when it is present, set
        /// and parses as true.
        /// </summary>
        private const string MARK_ORDER_EXPORTED_FIELD = "MarkOrderExported";
        private const string MARK_ORDER_NOT_EXPORTED_FIELD = "MarkOrderNotExported";
        private const string MARK_ORDER_SHIPPED_FIELD = "MarkOrderShipped";

        private string _transformId;
        private TransactionIterator _iterator;
        private eERPUpdateOperation _updateOp;
        private eTransformErrorAction _errAction;
        private ObviNo.Connectors.ChannelAdvisor.ImportHelper _wrapper;
        private SystemConnectorDTO _system;
        private ITransformAuditController _auditController;
        private Client _client;

        public void Initialise(
            string transformId, 
            TransactionIterator iterator, 
            eERPUpdateOperation updateOperation, 
            eTransformErrorAction errorAction, 
            ObviNo.Connectors.ChannelAdvisor.ImportHelper wrapper,
            SystemConnectorDTO system,
            ITransformAuditController auditController)
        {
            this._transformId = transformId;
            this._iterator = iterator;
            this._updateOp = updateOperation;
            this._errAction = errorAction;
            this._wrapper = wrapper;
            this._system = system;
            this._auditController = auditController;
            this._client = new Client(system);
        }

        public void CreateTransactions()
        {
            // An iterator already at EOF returns here without error and without checking any
            // record type.
            if (_iterator.EOF)
                return;

            int transactionCount = 0;
            while (_iterator.Read())
            {
                Transaction txn = _iterator.Item();
                // Only the first record's type is checked; later records of any type still go to
                // CreateEntry.
                if (transactionCount == 0 && txn.TransactionId != ENTITY)
                {
                    throw new Exception(string.Format("Invalid Data Structure. The {1} Import does not contain a [{0}] record.", ENTITY, ENTITY_DESC));
                }
                _wrapper.AuditController.OnProcess(this._transformId, txn);
                CreateEntry(txn);
                ++transactionCount;
            }
        }

        private void CreateEntry(Transaction transaction)
        {
            try
            {
                if (!transaction.HasField(ENTITY_ID_FIELD) || !transaction.IsFieldSet(ENTITY_ID_FIELD))
                    throw new Exception(string.Format("'{0}' field not set.", ENTITY_ID_FIELD));
                // int.Parse throws for text such as "A12", and that failure is handled by the
                // catch below like any other.
                int id = int.Parse(transaction.GetValue(ENTITY_ID_FIELD).ToString());


                // The payload holds the Order properties the record sets; ID is then removed
                // because the id is passed separately to UpdateOrder.
                Dictionary<string, object> order = Helper.BuildDictionary<Order>(transaction);
                order.Remove(ENTITY_ID_FIELD);

                // The update runs before any mark, so a failing mark leaves the update already
                // applied.
                _client.UpdateOrder(id, order);

                bool mark;
                // bool.TryParse accepts only "true" or "false", in any case; a value such as "1"
                // or "yes" fails the parse and the mark is skipped without an error.
                if(transaction.HasField(MARK_ORDER_EXPORTED_FIELD) && transaction.IsFieldSet(MARK_ORDER_EXPORTED_FIELD) && bool.TryParse(transaction.GetValue(MARK_ORDER_EXPORTED_FIELD).ToString(), out mark))
                {
                    if (mark)
                        _client.ExportOrder(id);
                }
                // If both export marks are true, ExportOrder runs first and UnExportOrder second.
                if (transaction.HasField(MARK_ORDER_NOT_EXPORTED_FIELD) && transaction.IsFieldSet(MARK_ORDER_NOT_EXPORTED_FIELD) && bool.TryParse(transaction.GetValue(MARK_ORDER_NOT_EXPORTED_FIELD).ToString(), out mark))
                {
                    if (mark)
                        _client.UnExportOrder(id);
                }
                if (transaction.HasField(MARK_ORDER_SHIPPED_FIELD) && transaction.IsFieldSet(MARK_ORDER_SHIPPED_FIELD) && bool.TryParse(transaction.GetValue(MARK_ORDER_SHIPPED_FIELD).ToString(), out mark))
                {
                    if (mark)
                        _client.ShipOrder(id);
                }

                // OnUpdate is reached only when the update and every requested mark have
                // succeeded.
                _wrapper.AuditController.OnUpdate(this._transformId, transaction);
            }
            catch (Exception ex)
            {
                string disposition = string.Format("Error whilst processing {0} record.", ENTITY);
                // Abort logs and rethrows, which ends CreateTransactions; Skip only logs; any
                // other action passes over the error without logging it.
                switch (_errAction)
                {
                    case eTransformErrorAction.Abort:
                        this._wrapper.LogError(transaction, ex, string.Format("{0}  The entry will be discarded.", disposition));
                        throw;

                    case eTransformErrorAction.Retry:
                        this._wrapper.LogError(transaction, ex, string.Format("{0}  The entry will attempt to re-save.", disposition));
                        // The second attempt runs as under Skip, so a second failure is logged and discarded.
                        this._errAction = eTransformErrorAction.Skip;
                        // The retry repeats the whole entry, including an order update that may
                        // already have succeeded before a mark failed.
                        CreateEntry(transaction);
                        // Retry is restored so that later records get their own single retry.
                        this._errAction = eTransformErrorAction.Retry;
                        break;

                    case eTransformErrorAction.Skip:
                        this._wrapper.LogError(transaction, ex, string.Format("{0}  The entry will be discarded.", disposition));
                        break;
                }
            }
        }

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
            // Call our helper method.
            // Specifying true means it's an explicitcall to Dispose()
            // false would mean it is being called by the finalizer
            Dispose(true);

            // Now tell the Garbage Collector to skip finalization on this object
            // because we've done its job for it.
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Nothing is released here; both Dispose and the finalizer end in this method.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
        }

        ~PushDataOrder()
        {
            // Call our helper method.
            // Specifying false for disposing to distinguish this call from an explicit call to Dispose()

            Dispose(false);
        }


    }
}
