// Stands in for the host platform: its trace files.
using System;
using System.IO;

namespace Realisable.Log
{
    public static class TraceUtility
    {
        public static void WriteToTrace(string fileName, string message)
        {
            File.AppendAllText(fileName, message + Environment.NewLine);
        }
    }
}
