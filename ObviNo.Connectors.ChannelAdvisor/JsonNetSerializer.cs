using Newtonsoft.Json;
using RestSharp;
using RestSharp.Deserializers;

namespace ObviNo.Connectors.ChannelAdvisor
{
	/// <summary>
	/// Reads JSON responses with Newtonsoft, which, unlike RestSharp's own reader, fills array properties.
	/// </summary>
	public class JsonNetSerializer : IDeserializer
	{
		public T Deserialize<T>(IRestResponse response)
		{
			return JsonConvert.DeserializeObject<T>(response.Content);
		}
	}
}
