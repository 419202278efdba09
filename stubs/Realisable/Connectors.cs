// Stands in for the host platform: the connector interfaces that a plug-in implements, and the
// meta data document that describes a connector's imports, records and fields.
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Xml;
using Realisable.Utils.DTO;

namespace Realisable.Connectors
{
    public interface ICustomMetaExtender
    {
        Bitmap ConnectorBitmap { get; }

        SystemConnectorDTO ConnectorSettings { get; set; }

        string ImportType { get; set; }

        MetaDataDocument MetaDataDocument { get; }

        List<SystemImport> PermittedImports { get; }

        string PrettifiedConnectorName(string language);
    }

    public interface ICustomReader
    {
        IList<ReaderOption> GetReaderOptions(string language);
    }

    public class ReaderOption
    {
        public ReaderOption(string id, string description)
        {
            Id = id;
            Description = description;
        }

        public string Id { get; private set; }

        public string Description { get; private set; }
    }

    public class SystemImport
    {
        public string Id { get; set; }

        public string Description { get; set; }
    }

    public class RecordAttributes
    {
        public string Id { get; set; }

        public string Description { get; set; }

        public string ParentId { get; set; }

        public List<FieldAttributes> Fields { get; } = new List<FieldAttributes>();
    }

    public class FieldAttributes
    {
        public string Id { get; set; }

        public string Description { get; set; }
    }

    /// <summary>
    /// Reads &lt;MetaDataDocument&gt;&lt;Import&gt;&lt;Record&gt;&lt;Field&gt;, with child records nested
    /// in their parent record. Enumerates the imports; doc[importId] gives that import's records,
    /// parents before their children.
    /// </summary>
    public class MetaDataDocument : IEnumerable<SystemImport>
    {
        private readonly List<SystemImport> _imports = new List<SystemImport>();
        private readonly Dictionary<string, List<RecordAttributes>> _records = new Dictionary<string, List<RecordAttributes>>();

        public MetaDataDocument(Stream stream)
        {
            XmlDocument document = new XmlDocument();
            document.Load(stream);
            foreach (XmlElement import in document.DocumentElement.SelectNodes("Import"))
            {
                string id = import.GetAttribute("id");
                _imports.Add(new SystemImport { Id = id, Description = import.GetAttribute("description") });
                _records[id] = new List<RecordAttributes>();
                AddRecords(import, null, _records[id]);
            }
        }

        public List<RecordAttributes> this[string importId]
        {
            get { return _records[importId]; }
        }

        public IEnumerator<SystemImport> GetEnumerator()
        {
            return _imports.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        private static void AddRecords(XmlElement parent, string parentId, List<RecordAttributes> records)
        {
            foreach (XmlElement element in parent.SelectNodes("Record"))
            {
                RecordAttributes record = new RecordAttributes { Id = element.GetAttribute("id"), Description = element.GetAttribute("description"), ParentId = parentId };
                foreach (XmlElement field in element.SelectNodes("Field"))
                    record.Fields.Add(new FieldAttributes { Id = field.GetAttribute("id"), Description = field.GetAttribute("description") });
                records.Add(record);
                AddRecords(element, record.Id, records);
            }
        }
    }
}
