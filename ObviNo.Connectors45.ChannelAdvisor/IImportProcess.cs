/*
 * Defines the two calls PushDataInterop.Process makes, in order, on each import object: Initialise
 * stores the run's context, then CreateTransactions pushes the transactions.
 */
using Realisable.Data.Transform;
using Realisable.Resources;
using Realisable.Utils.DTO;
using Realisable.Utils;

namespace ObviNo.Connectors45.ChannelAdvisor
{
    internal interface IImportProcess
    {
        #region Public Methods

        void Initialise(string transformId, TransactionIterator iterator, eERPUpdateOperation updateOperation, eTransformErrorAction errorAction, ImportHelper wrapper, SystemConnectorDTO system, ITransformAuditController auditController);

        void CreateTransactions();

        #endregion
    }
}
