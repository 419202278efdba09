/*
 * Holds the OAuth2 token reply, mapping its snake_case JSON names onto these properties through
 * Newtonsoft.
 */
using Newtonsoft.Json;

namespace ObviNo.Connectors.ChannelAdvisor
{
	public class AuthToken
	{
		[JsonProperty("access_token")]
		public string AccessToken { get; set; }
		[JsonProperty("token_type")]
		public string TokenType { get; set; }
		[JsonProperty("expires_in")]
		public int ExpiresIn { get; set; }
	}
}
