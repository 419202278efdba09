/*
 * Error body with a code and a message, read from lowercase JSON keys.
 */
using Newtonsoft.Json;

namespace ObviNo.Connectors45.ChannelAdvisor
{
    public class Error
    {
        [JsonProperty(PropertyName = "code")]
        public string Code { get; set; }

        [JsonProperty(PropertyName = "message")]
        public string Message { get; set; }
    }
}
