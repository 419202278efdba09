/*
 * Access-token response that Json.NET deserializes, mapping its snake_case JSON keys onto these
 * properties.
 */
using Newtonsoft.Json;

namespace ObviNo.Connectors45.ChannelAdvisor
{
    public class AuthToken
    {
        [JsonProperty(PropertyName = "access_token")]
        public string AccessToken { get; set; }

        [JsonProperty(PropertyName = "token_type")]
        public string TokenType { get; set; }

        /// <summary>
        /// Token lifetime in seconds, as OAuth 2.0 defines expires_in.
        /// </summary>
        [JsonProperty(PropertyName = "expires_in")]
        public int ExpiresIn { get; set; }
    }
}
