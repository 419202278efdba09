/*
 * A static logger whose Write only outputs when the CHANNELADVISORDEBUG configuration setting
 * converts to true; Info and Debug also need CHANNELADVISORVERBOSE to be true. Each flag is read
 * from configuration on first use and then cached in static fields, so later changes to the
 * settings are not seen. Output goes to the trace file named by FILE_NAME through TraceUtility,
 * and also to the debugger when one is attached.
 */
using Realisable.Log;
using Realisable.Utils;
using System;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Threading;

namespace ObviNo.Connectors45.ChannelAdvisor
{
    internal static class TraceWriter
    {
        #region Constants

        private const string FILE_NAME = "ChannelAdvisorLog.txt";
        private const string TRACE_FLAG = "CHANNELADVISORDEBUG";
        private const string VERBOSE_FLAG = "CHANNELADVISORVERBOSE";
        private const string MESSAGE_FORMAT = "{0} ({1}) - {2} - {3} - {4}";

        #endregion Constants

        #region Private Fields

        private static bool _trace;
        /// <summary>
        /// _trace stays false when the setting is absent, and this flag stops the configuration
        /// from being read again.
        /// </summary>
        private static bool _traceInitialized;
        private static bool _verbose;
        private static bool _verboseInitialized;

        #endregion Private Fields

        #region Properties

        private static bool Trace
        {
            get
            {
                if (!_traceInitialized)
                {
                    if (ConfigurationUtil.HasConfigSetting(TRACE_FLAG))
                    {
                        // The converted value is cached from here on and decides every later
                        // Write.
                        _trace = Converter.ConvertTo<bool>(ConfigurationUtil.ConfigurationSetting(TRACE_FLAG));
                    }
                    _traceInitialized = true;
                }

                return _trace;
            }
        }

        private static bool Verbose
        {
            get
            {
                if (!_verboseInitialized)
                {
                    if (ConfigurationUtil.HasConfigSetting(VERBOSE_FLAG))
                    {
                        _verbose = Converter.ConvertTo<bool>(ConfigurationUtil.ConfigurationSetting(VERBOSE_FLAG));
                    }
                    _verboseInitialized = true;
                }

                return _verbose;
            }
        }

        #endregion Properties

        #region Public Methods

        /// <summary>
        /// Fatal and Error skip the Verbose check, so they are logged whenever Trace is on.
        /// </summary>
        public static void Fatal(Exception e)
        {
            // Caller attributes are not passed on, so the log shows Fatal with this file's path
            // and line, not the real caller's.
            Write("FATAL - " + e.Message + " - " + e.StackTrace);
        }

        public static void Fatal(string message)
        {
            Write("FATAL - " + message);
        }

        public static void Error(string message, [CallerMemberName] string memberName = "",
            [CallerFilePath] string sourceFilePath = "", [CallerLineNumber] int sourceLineNumber = 0)
        {
            // Passing the caller attributes on keeps the original caller's member, file and line
            // in the log.
            Write("ERROR - " + message, memberName, sourceFilePath, sourceLineNumber);
        }

        public static void Info(string message, [CallerMemberName] string memberName = "",
            [CallerFilePath] string sourceFilePath = "", [CallerLineNumber] int sourceLineNumber = 0)
        {
            if (Verbose)
            {
                Write("INFO - " + message, memberName, sourceFilePath, sourceLineNumber);
            }
        }

        public static void Debug(string message, [CallerMemberName] string memberName = "",
            [CallerFilePath] string sourceFilePath = "", [CallerLineNumber] int sourceLineNumber = 0)
        {
            // Debug uses the verbose flag, so Info and Debug messages are switched on together.
            if (Verbose)
            {
                Write("DEBUG - " + message, memberName, sourceFilePath, sourceLineNumber);
            }
        }

        public static void Write(string message, [CallerMemberName] string memberName = "",
            [CallerFilePath] string sourceFilePath = "", [CallerLineNumber] int sourceLineNumber = 0)
        {
            if (Trace)
            {
                var formattedMessage = string.Format(MESSAGE_FORMAT, Thread.CurrentThread.ManagedThreadId,
                    sourceFilePath, sourceLineNumber, memberName, message);

                // The file write below runs whether or not a debugger is attached.
                if (Debugger.IsAttached)
                {
                    System.Diagnostics.Debug.WriteLine(formattedMessage);
                }

                // The empty finally lets any exception from the file write reach the caller.
                try
                {
                    TraceUtility.WriteToTrace(FILE_NAME, formattedMessage);
                }
                finally
                {
                }
            }
        }

        #endregion Public Methods
    }
}
