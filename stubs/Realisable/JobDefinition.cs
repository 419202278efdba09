// Stands in for the host platform: a transform definition and its options.
using System.Collections.Generic;
using Realisable.Utils;

namespace Realisable.JobDefinition
{
    public class TransformDefinition
    {
        public string TransformId { get; set; }

        public TransformOptions Options { get; } = new TransformOptions();
    }

    public class TransformOptions : Dictionary<string, string>
    {
        public string GetProperty(string name)
        {
            string value;
            return TryGetValue(name, out value) ? value : null;
        }

        public T GetProperty<T>(string name)
        {
            return Converter.ConvertTo<T>(GetProperty(name));
        }
    }
}
