/*
 * Writes trace lines to ChannelAdvisorLog.txt when the setting CHANNELADVISORDEBUG is true; the
 * setting is read once. Write formats its text only when arguments are given, so text holding
 * braces, such as JSON, can be passed alone.
 */
using System;
using Realisable.Log;
using Realisable.Utils;

namespace ObviNo.Connectors.ChannelAdvisor
{
  internal static class TraceWriter
  {
    private const string FILE_NAME = "ChannelAdvisorLog.txt";
    private const string TRACE_FLAG = "CHANNELADVISORDEBUG";

    private static bool? _trace;

    private static bool Trace
    {
      get
      {
        if (!_trace.HasValue)
        {
          _trace = ConfigurationUtil.HasConfigSetting(TRACE_FLAG) &&
            Converter.ConvertTo<bool>(ConfigurationUtil.ConfigurationSetting(TRACE_FLAG));
        }
        return _trace.Value;
      }
    }

    public static void Write(string format, params object[] args)
    {
      if (Trace)
      {
        TraceUtility.WriteToTrace(FILE_NAME, args.Length > 0 ? string.Format(format, args) : format);
      }
    }

    public static void WriteError(string message)
    {
      Write("ERROR - " + message);
    }

    public static void WriteException(Exception ex)
    {
      Write("EXCEPTION - " + ex.Message + " - " + ex.StackTrace);
    }
  }
}
