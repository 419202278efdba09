// Stands in for the host platform: the reader and writer interfaces that a plug-in implements,
// the transactions handed to a writer and the audit that it reports to.
using System;
using System.Collections.Generic;
using Realisable.JobDefinition;
using Realisable.Utils.DTO;

namespace Realisable.Data.Transform
{
    public interface IReader
    {
        void Initialise(TransformDefinition transformDef, bool testMode, SystemConnectorDTO system);

        string[] GetValues(ref string[] fieldIds);

        bool MoveChild(string recordId);

        bool MoveNext();

        bool MoveParent();

        int RecordCount { get; }

        string Source { get; }
    }

    public interface ITransformProcess
    {
        void Initialise(TransformDefinition transformDef, TransactionIterator iterator, bool testMode, eTransformErrorAction errAction, eERPUpdateOperation updateOperation, SystemConnectorDTO system, ITransformAuditController auditController);

        void Process();
    }

    public interface ITransformAuditController
    {
        void OnProcess(string transformId, Transaction transaction);

        void OnInsert(string transformId, Transaction transaction);

        void OnUpdate(string transformId, Transaction transaction);

        void OnError(string transformId, Transaction transaction, Exception exception, string message);
    }

    public enum eTransformErrorAction
    {
        Abort,
        Retry,
        Skip
    }

    /// <summary>The plug-ins take the operation and do not read it.</summary>
    public enum eERPUpdateOperation
    {
        Update
    }

    /// <summary>One record: its type and its field values; a field with an empty value is present but not set.</summary>
    public class Transaction
    {
        private readonly IDictionary<string, string> _values;

        public Transaction(string transactionId, IDictionary<string, string> values)
        {
            TransactionId = transactionId;
            _values = values;
        }

        public string TransactionId { get; private set; }

        public bool HasField(string fieldId)
        {
            return _values.ContainsKey(fieldId);
        }

        public bool IsFieldSet(string fieldId)
        {
            return HasField(fieldId) && !string.IsNullOrEmpty(_values[fieldId]);
        }

        public object GetValue(string fieldId)
        {
            return _values[fieldId];
        }
    }

    public class TransactionIterator
    {
        private readonly IList<Transaction> _transactions;
        private int _position = -1;

        public TransactionIterator(IList<Transaction> transactions)
        {
            _transactions = transactions;
        }

        public bool EOF
        {
            get { return _position + 1 >= _transactions.Count; }
        }

        public bool Read()
        {
            if (EOF)
                return false;
            _position++;
            return true;
        }

        public Transaction Item()
        {
            return _transactions[_position];
        }
    }
}
