/*
 * Response models: ClientResponse bundles raw content, typed data, the RestSharp response and any
 * parsed error, while OData wraps paged JSON results.
 */
using Newtonsoft.Json;

namespace ObviNo.Connectors.ChannelAdvisor
{
	public class ClientResponse<T>
	{
		public string Content { get; set; }
		public T Data { get; set; }
		public RestSharp.IRestResponse RestResponse { get; set; }
		public Error ResponseError { get; set; }
	}

	public class Error
	{
		[JsonProperty("code")]
		public string Code { get; set; }
		[JsonProperty("message")]
		public string Message { get; set; }
	}

	public class OData<T>
	{
		[JsonProperty("@odata.context")]
		public string Metadata { get; set; }
		[JsonProperty("value")]
		public T Value { get; set; }
		/// <summary>
		/// Under OData paging this holds the next page's URL and is null when no further page
		/// exists.
		/// </summary>
		[JsonProperty("@odata.nextLink")]
		public string NextLink { get; set; }
	}
}
