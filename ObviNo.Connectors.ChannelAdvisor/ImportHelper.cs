/*
 * Ties a push run to its transform: the writers audit each record through AuditController and
 * report failures through LogError.
 */
using System;
using Realisable.Data.Transform;

namespace ObviNo.Connectors.ChannelAdvisor
{
  internal class ImportHelper
  {
    private readonly string _transformId;

    public ImportHelper(string transformId, ITransformAuditController auditController)
    {
      _transformId = transformId;
      AuditController = auditController;
    }

    public ITransformAuditController AuditController { get; private set; }

    public void LogError(Transaction transaction, Exception exception, string message)
    {
      AuditController.OnError(_transformId, transaction, exception, message);
    }
  }
}
