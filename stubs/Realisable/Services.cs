// Stands in for the host platform: its transform audit, kept as lines of text.
using System;
using System.Collections.Generic;
using Realisable.Data.Transform;

namespace Realisable.Data.Services
{
    public class TransformAuditController : ITransformAuditController
    {
        public List<string> Lines { get; } = new List<string>();

        public void OnProcess(string transformId, Transaction transaction)
        {
            Add("Process", transformId, transaction);
        }

        public void OnInsert(string transformId, Transaction transaction)
        {
            Add("Insert", transformId, transaction);
        }

        public void OnUpdate(string transformId, Transaction transaction)
        {
            Add("Update", transformId, transaction);
        }

        public void OnError(string transformId, Transaction transaction, Exception exception, string message)
        {
            Add("Error", transformId, transaction, message + " " + exception.Message);
        }

        private void Add(string eventName, string transformId, Transaction transaction, string message = null)
        {
            string line = eventName + " | " + transformId + " | " + transaction.TransactionId;
            Lines.Add(message == null ? line : line + " | " + message);
        }
    }
}
