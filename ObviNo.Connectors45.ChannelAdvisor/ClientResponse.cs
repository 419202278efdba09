/*
 * Holds the outcome of one REST call: the raw body, the typed payload, the RestSharp response and
 * any parsed error.
 */
using RestSharp;

namespace ObviNo.Connectors45.ChannelAdvisor
{
    public class ClientResponse<T>
    {
        public string Content { get; set; }
        public T Data { get; set; }
        public IRestResponse RestResponse { get; set; }
        public Error ResponseError { get; set; }
    }
}
