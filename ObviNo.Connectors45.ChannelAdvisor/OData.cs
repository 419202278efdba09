/*
 * Wraps an OData response: the payload under "value", plus the context and the link to the next
 * page.
 */
using Newtonsoft.Json;

namespace ObviNo.Connectors45.ChannelAdvisor
{
    public class OData<T>
    {
        [JsonProperty("@odata.context")]
        public string Metadata { get; set; }

        [JsonProperty("value")]
        public T Value { get; set; }

        [JsonProperty("@odata.nextLink")]
        public string NextLink { get; set; }
    }
}
