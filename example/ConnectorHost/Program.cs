// A short stand-in of the host program. It loads a connector plug-in by its path,
// creates the plug-in's classes by name and runs their jobs the way the host does.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Reflection;
using Microsoft.VisualBasic.FileIO;
using Realisable.Connectors;
using Realisable.Data.Services;
using Realisable.Data.Transform;
using Realisable.JobDefinition;
using Realisable.Resources;
using Realisable.Utils.DTO;
using FieldAttributes = Realisable.Connectors.FieldAttributes;

namespace ConnectorHost
{
    public static class Program
    {
        /// <summary>
        /// Printed to standard error, with exit code 2, when the command word is unknown, fewer
        /// than three arguments are given, or a push does not name exactly one CSV file.
        /// </summary>
        private const string Usage = @"usage:
  ConnectorHost.exe describe <connector.dll> <PullMetaExtender|PullDataExtender|PushMetaExtender>
  ConnectorHost.exe pull <connector.dll> <import> [Option=value ...] [--test] [credentials]
  ConnectorHost.exe push <connector.dll> <import> <file.csv> [--error Abort|Retry|Skip] [credentials]
credentials: --application-id <id> --shared-secret <secret> --refresh-token <token>, or else the
environment variables CHANNELADVISOR_APPLICATION_ID, CHANNELADVISOR_SHARED_SECRET and
CHANNELADVISOR_REFRESH_TOKEN. The service address comes from CHANNELADVISORURL.";

        public static int Main(string[] args)
        {
            Dictionary<string, string> switches = new Dictionary<string, string>();
            // Only arguments after the third are split into switches and plain values. Skip
            // returns an empty sequence for a short array, so this call is reached before the
            // length check without failing. For describe, any extra arguments are parsed and then
            // ignored.
            List<string> rest = Parse(args.Skip(3), switches);
            if (args.Length < 3 || !new[] { "describe", "pull", "push" }.Contains(args[0]) || (args[0] == "push" && rest.Count != 1))
            {
                Console.Error.WriteLine(Usage);
                return 2;
            }
            try
            {
                // The plug-in is loaded from the given path, and its classes are found by name in
                // Create.
                Assembly connector = Assembly.LoadFrom(args[1]);
                if (args[0] == "describe")
                    Describe((ICustomMetaExtender)Create(connector, args[2]));
                else if (args[0] == "pull")
                    Pull(connector, args[2], rest, switches);
                else
                    Push(connector, args[2], rest[0], switches);
                // Exit codes: 0 on success, 1 for any exception, 2 for bad usage.
                return 0;
            }
            catch (Exception ex)
            {
                // Only the message is shown, with no stack trace. Errors from the connector end up
                // here too, such as an InvalidCastException when the named class is not a meta
                // extender.
                Console.Error.WriteLine("Failed: " + ex.Message);
                return 1;
            }
        }

        /// <summary>Takes "--name value" switches (and the bare --test) out of the arguments; returns the others.</summary>
        private static List<string> Parse(IEnumerable<string> args, Dictionary<string, string> switches)
        {
            List<string> rest = new List<string>();
            using (IEnumerator<string> arg = args.GetEnumerator())
                while (arg.MoveNext())
                {
                    string name = arg.Current;
                    // --test is the only switch that takes no value. Any other --name takes the
                    // next argument as its value, even one that starts with "--", and gets null
                    // when it comes last. A repeated switch keeps its last value. Example:
                    // "Limit=5 --error Skip a.csv" gives {--error: Skip} and the list [Limit=5,
                    // a.csv].
                    if (name == "--test")
                        switches[name] = "true";
                    else if (name.StartsWith("--"))
                        switches[name] = arg.MoveNext() ? arg.Current : null;
                    else
                        rest.Add(name);
                }
            return rest;
        }

        private static object Create(Assembly connector, string className)
        {
            // Matching is by simple name over public types only, ignoring the namespace, and the
            // first match wins. CreateInstance then needs a public parameterless constructor.
            Type type = connector.GetExportedTypes().FirstOrDefault(t => t.Name == className);
            if (type == null)
                throw new ArgumentException(connector.GetName().Name + " has no class " + className + ".");
            return Activator.CreateInstance(type);
        }

        private static SystemConnectorDTO Credentials(Dictionary<string, string> switches)
        {
            // A switch takes priority over its environment variable. When neither is present the
            // value is null.
            Func<string, string, string> value = (name, variable) =>
                switches.ContainsKey(name) ? switches[name] : Environment.GetEnvironmentVariable(variable);
            return new SystemConnectorDTO
            {
                SystemId = "ChannelAdvisor",
                UserId = value("--application-id", "CHANNELADVISOR_APPLICATION_ID"),
                Password = value("--shared-secret", "CHANNELADVISOR_SHARED_SECRET"),
                Company = value("--refresh-token", "CHANNELADVISOR_REFRESH_TOKEN")
            };
        }

        private static TransformDefinition Transform(string importId, IEnumerable<string> options)
        {
            TransformDefinition transform = new TransformDefinition { TransformId = "ConnectorHost" };
            // The import id is written first, so an Option=value pair with the same key overwrites
            // it.
            transform.Options[GlobalResources.SYS_CONNECT_TRAN_TYPE_OPT] = importId;
            foreach (string option in options)
            {
                // The split happens only at the first '=': "Filter=a=b" gives key "Filter" with
                // value "a=b", and a bare "Flag" gives an empty value.
                string[] pair = option.Split(new[] { '=' }, 2);
                transform.Options[pair[0]] = pair.Length > 1 ? pair[1] : string.Empty;
            }
            return transform;
        }

        private static void Describe(ICustomMetaExtender extender)
        {
            // Settings must be set before PermittedImports is read. For PullMetaExtender, this set
            // loads the meta document, and reading PermittedImports first would throw.
            extender.ConnectorSettings = new SystemConnectorDTO { SystemId = "ChannelAdvisor" };
            Console.WriteLine("Connector: " + extender.PrettifiedConnectorName("en"));
            // ConnectorBitmap creates a new Bitmap on each get, so this copy is disposed here.
            using (Bitmap icon = extender.ConnectorBitmap)
                Console.WriteLine("Icon: {0}x{1}", icon.Width, icon.Height);
            foreach (SystemImport import in extender.PermittedImports)
            {
                // ImportType is set before the records are read, so blank field descriptions are
                // already filled from the ids.
                extender.ImportType = import.Id;
                Console.WriteLine("Import {0} ({1})", import.Id, import.Description);
                foreach (RecordAttributes record in extender.MetaDataDocument[import.Id])
                {
                    Console.WriteLine("  Record {0} ({1}){2}", record.Id, record.Description, record.ParentId == null ? "" : ", child of " + record.ParentId);
                    foreach (FieldAttributes field in record.Fields)
                        Console.WriteLine("    " + field.Id + (string.IsNullOrEmpty(field.Description) ? "" : ": " + field.Description));
                }
            }
            // Reader options are printed only when the extender also implements ICustomReader.
            ICustomReader reader = extender as ICustomReader;
            if (reader != null)
                foreach (ReaderOption option in reader.GetReaderOptions("en"))
                    Console.WriteLine("Reader option {0}: {1}", option.Id, option.Description);
        }

        private static void Pull(Assembly connector, string importId, List<string> options, Dictionary<string, string> switches)
        {
            SystemConnectorDTO system = Credentials(switches);
            IReader reader = (IReader)Create(connector, "PullDataInterop");
            reader.Initialise(Transform(importId, options), switches.ContainsKey("--test"), system);

            // A separate meta extender supplies the record tree, so the reader's flat values can
            // be printed with nesting.
            ICustomMetaExtender meta = (ICustomMetaExtender)Create(connector, "PullMetaExtender");
            meta.ConnectorSettings = system;
            List<RecordAttributes> records = meta.MetaDataDocument[importId];
            // The root is the first record with no parent. First throws when the import has no
            // such record.
            RecordAttributes root = records.First(r => r.ParentId == null);
            Console.WriteLine("{0} {1} records", reader.RecordCount, root.Id);
            PrintRecords(reader, records, root, 0);
        }

        /// <summary>Prints each record of the set the reader stands on with its fields that have values, then its child sets.</summary>
        private static void PrintRecords(IReader reader, List<RecordAttributes> records, RecordAttributes record, int level)
        {
            while (reader.MoveNext())
            {
                string[] fieldIds = record.Fields.Select(f => f.Id).ToArray();
                // fieldIds is passed by ref, so the reader may replace it. The Zip below pairs
                // whatever array comes back with the values.
                string[] values = reader.GetValues(ref fieldIds);
                // Only fields with values are printed, two spaces per level. Example: ids [A, B]
                // with values ["1", ""] print "A=1".
                Console.WriteLine("{0}{1}: {2}", new string(' ', level * 2), record.Id,
                    string.Join(", ", fieldIds.Zip(values, (id, value) => id + "=" + value).Where((pair, i) => !string.IsNullOrEmpty(values[i]))));
                foreach (RecordAttributes child in records.Where(r => r.ParentId == record.Id))
                {
                    // Each child set is entered and then left again with MoveParent. This brings
                    // the reader back to the parent before the next MoveNext; without it, the loop
                    // would advance inside the child set.
                    reader.MoveChild(child.Id);
                    PrintRecords(reader, records, child, level + 1);
                    reader.MoveParent();
                }
            }
        }

        private static void Push(Assembly connector, string importId, string csvFile, Dictionary<string, string> switches)
        {
            // Abort is the default. Enum.Parse ignores case and throws on an unknown name, which
            // ends with exit code 1.
            string errorAction = switches.ContainsKey("--error") ? switches["--error"] : "Abort";
            TransformAuditController audit = new TransformAuditController();
            ITransformProcess writer = (ITransformProcess)Create(connector, "PushDataInterop");
            writer.Initialise(Transform(importId, new string[0]), new TransactionIterator(ReadTransactions(csvFile)), false,
                (eTransformErrorAction)Enum.Parse(typeof(eTransformErrorAction), errorAction, true), eERPUpdateOperation.Update, Credentials(switches), audit);
            try
            {
                writer.Process();
            }
            finally
            {
                // The audit lines are printed in finally, so they still appear when Process
                // throws, for example under Abort.
                audit.Lines.ForEach(Console.WriteLine);
            }
        }

        /// <summary>The header holds the field ids after TransactionId; an empty cell is a field that is not set.</summary>
        private static List<Transaction> ReadTransactions(string csvFile)
        {
            List<Transaction> transactions = new List<Transaction>();
            using (TextFieldParser parser = new TextFieldParser(csvFile))
            {
                parser.SetDelimiters(",");
                string[] header = parser.ReadFields();
                while (!parser.EndOfData)
                {
                    string[] cells = parser.ReadFields();
                    Dictionary<string, string> values = new Dictionary<string, string>();
                    // Column 0 holds the transaction id, so the header's field ids start at column
                    // 1. Rows shorter than the header get empty strings, and cells beyond it are
                    // dropped. Example: header "TransactionId,ID,MarkOrderShipped" with row
                    // "Order,1001" gives Order with ID=1001 and MarkOrderShipped empty.
                    for (int i = 1; i < header.Length; i++)
                        values[header[i]] = i < cells.Length ? cells[i] : string.Empty;
                    transactions.Add(new Transaction(cells[0], values));
                }
            }
            return transactions;
        }
    }
}
