using Realisable.Data.Transform;
using Realisable.JobDefinition;
using Realisable.Resources;
using Realisable.Utils;
using Realisable.Utils.DTO;
using System;

namespace ObviNo.Connectors45.ChannelAdvisor
{
    /// <summary>
    /// ChannelAdvisor Connector Push Interop class.
    /// </summary>
    public class PushDataInterop : ITransformProcess, IDisposable
    {
        #region Implementation of ITransformProcess

        private TransformDefinition _transformDef;
        private TransactionIterator _iterator;
        private bool _testMode;
        private eTransformErrorAction _errAction;
        private eERPUpdateOperation _updateOperation;
        private SystemConnectorDTO _system;
        private ITransformAuditController _auditController;

        /// <summary>
        /// Called by iManExpert Integration Layer to initialise the Object to update ChannelAdvisor with new data.
        /// </summary>
        /// <param name="transformDef">The active Transform Definition</param>
        /// <param name="iterator">The transaction Iterator that we need to process</param>
        /// <param name="testMode">True if Test Mode is active</param>
        /// <param name="errAction">The Current Error Action</param>
        /// <param name="updateOperation">The Current Update Action</param>
        /// <param name="system">The system connector containing all required information</param>
        /// <param name="auditController">The Transform Audit Controller</param>
        public void Initialise(TransformDefinition transformDef, TransactionIterator iterator, bool testMode, eTransformErrorAction errAction, eERPUpdateOperation updateOperation, SystemConnectorDTO system, ITransformAuditController auditController)
        {
            _transformDef = transformDef;
            _iterator = iterator;
            _testMode = testMode;
            _errAction = errAction;
            _updateOperation = updateOperation;
            _system = system;
            _auditController = auditController;
        }

        /// <summary>
        /// Called by Integration Layer to Process the Transform.
        /// </summary>
        public void Process()
        {
            IImportProcess import = null;

            try
            {
                // Initialise our settings
                var wrapper = new ImportHelper(_transformDef.TransformId, _auditController);

                // Create an object to do the import.
                import = CreateImportObject();
                import.Initialise(_transformDef.TransformId, _iterator, _updateOperation, _errAction, wrapper, _system, _auditController);
                import.CreateTransactions();
            }
            finally
            {
                // The import object is disposed even when Initialise or CreateTransactions throws.
                if (import != null && import is IDisposable)
                {
                    ((IDisposable)import).Dispose();
                    import = null;
                }
            }
        }

        #endregion

        #region IDisposable Implementation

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
        ~PushDataInterop()
        {
            // Do not re-create Dispose clean-up code here.
            // Calling Dispose(false) is optimal in terms of
            // readability and maintainability.
            Dispose(false);
        }
        #endregion

        /// <summary>
        /// The transaction type option must parse to Order or Shipment; any other value throws
        /// NotImplementedException.
        /// </summary>
        private IImportProcess CreateImportObject()
        {
            // Create the appropriate Process Object.
            ImportTypeEnum importType = Converter.ConvertTo<ImportTypeEnum>(_transformDef.Options.GetProperty<string>(GlobalResources.SYS_CONNECT_TRAN_TYPE_OPT));
            switch (importType)
            {
                case ImportTypeEnum.Order:
                    return new PushDataOrder();
                case ImportTypeEnum.Shipment:
                    return new PushDataShipment();
                default:
                    throw new NotImplementedException(string.Format("We do not support Import Type '{0}'", importType));
            }
        }
    }
}
