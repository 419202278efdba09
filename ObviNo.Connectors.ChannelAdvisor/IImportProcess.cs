/*
 * Declares an import run: Initialise supplies the transform id, transaction iterator, update
 * operation, error action, import helper, system and audit controller, and the parameterless
 * CreateTransactions must work from those.
 */
using Realisable.Data.Transform;
using Realisable.Utils;
using Realisable.Resources;
using Realisable.Utils.DTO;
using Realisable.Connectors;

namespace ObviNo.Connectors.ChannelAdvisor
{
    interface IImportProcess
    {
        void Initialise(string transformId,
            TransactionIterator iterator,
            eERPUpdateOperation updateOperation,
            eTransformErrorAction errorAction,
            ObviNo.Connectors.ChannelAdvisor.ImportHelper wrapper,
            SystemConnectorDTO system,
            ITransformAuditController auditController);

        void CreateTransactions();        
    }
}
