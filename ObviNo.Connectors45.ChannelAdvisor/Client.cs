/*
 * Wraps the selling service's REST API for orders, exports and shipments, using RestSharp.
 * Construction checks the three credentials and exchanges the refresh token for an access token;
 * BuildEndpoint then puts that token into each request path, so no call can work before Init has
 * finished. Each public call builds an endpoint and passes through the Get, Post, Put or Delete
 * helpers to ProcessRequest, which retries on HTTP 500. HandleResponse then turns a non-success
 * reply into a ResponseError, which the caller throws. GetOrders follows paged next links, and
 * XmlDocumentOrders turns the orders it returns into a nested XML records document.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using System.Xml;
using Newtonsoft.Json;
using RestSharp;
using Realisable.Utils;
using Realisable.Utils.DTO;

namespace ObviNo.Connectors45.ChannelAdvisor
{
    public partial class Client
    {
        private string _refreshToken;
        private string _applicationId;
        private string _sharedSecret;
        private AuthToken _authToken = null;
        private RestClient _client = null;

        /// <summary>
        /// The base address comes from the CHANNELADVISORURL setting when it is present; GetDatas
        /// makes a next link relative only when the link starts with exactly this text.
        /// </summary>
        private readonly string _url = ConfigurationUtil.HasConfigSetting("CHANNELADVISORURL") ? ConfigurationUtil.ConfigurationSetting("CHANNELADVISORURL") : @"https://api.channeladvisor.com/";

        private const string AUTH_HEADER = "Authorization";
        private const string BASIC_PREFIX = "Basic ";
        private const string CONTENT_TYPE_HEADER = "Content-Type";
        private const string CONTENT_TYPE = "application/json";
        private const string CONTENT_TYPE_AUTH = "application/x-www-form-urlencoded";
        private const string AUTH_TOKEN_ENDPOINT = @"oauth2/token";
        private const string REFRESH_TOKEN_FORMAT_STRING = @"grant_type=refresh_token&refresh_token={0}";
        /// <summary>
        /// A 500 reply is retried for up to 10 attempts, with 5 seconds between them, so a single
        /// call can wait about 50 seconds before it gives up.
        /// </summary>
        private const int API_FAIL_WAIT_SECONDS = 5;
        private const int API_FAIL_ATTEMPT_RETRIES = 10;

        public Client(string applicationId, string sharedSecret, string refreshToken)
        {
            Init(applicationId, sharedSecret, refreshToken);
        }

        /// <summary>
        /// Maps the system settings onto the credentials: UserId is the application id, Password
        /// the shared secret and Company the refresh token.
        /// </summary>
        public Client(SystemConnectorDTO system)
        {
            Init(system.UserId, system.Password, system.Company);
        }

        private void Init(string applicationId, string sharedSecret, string refreshToken)
        {
            TraceWriter.Info(string.Format("Init({0}, ***, ***", applicationId));

            // ServicePointManager is static, so this protocol choice applies to the whole process,
            // not only to this client.
            ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls | SecurityProtocolType.Tls11 | SecurityProtocolType.Tls12;

            // The checks run in order, so when several values are blank only the first is
            // reported; the messages use the platform's setting names.
            if (string.IsNullOrEmpty(applicationId))
            {
                throw new ArgumentNullException("Username cannot be blank.");
            }
            if (string.IsNullOrEmpty(sharedSecret))
            {
                throw new ArgumentNullException("Password cannot be blank.");
            }
            if (string.IsNullOrEmpty(refreshToken))
            {
                throw new ArgumentNullException("Company cannot be blank.");
            }

            _applicationId  = applicationId;
            _sharedSecret   = sharedSecret;
            _refreshToken   = refreshToken;
            _client         = new RestClient(_url);
            // The token is fetched last, because the request and its Basic header need the fields
            // set above; if the fetch fails, the constructor throws.
            _authToken      = GetNewAccessToken();
        }


        public Order GetOrder(int id)
        {
            TraceWriter.Info(string.Format("GetOrder({0})", id));

            string endpoint = BuildOrderEndpoint(id);
            ClientResponse<Order> response = GetData<Order>(endpoint);

            if (response.ResponseError != null)
            {
                throw new Exception(response.ResponseError.Message);
            }

            // The order is parsed again from the raw Content with Json.NET rather than taken from
            // RestSharp's Data.
            return JsonConvert.DeserializeObject<Order>(response.RestResponse.Content);
        }


        public List<Order> GetOrders(ReaderOptions settings)
        {
            TraceWriter.Info("GetOrders(settings)");

            string endpoint = @"Orders";
            int maxRecordLimit = int.MaxValue;

            // A single order id takes precedence, so the endpoint and record limit options are
            // then ignored.
            if (settings.OrderId != null)
            {
                return new List<Order>() { GetOrder((int)settings.OrderId) };
            }

            if (!string.IsNullOrEmpty(settings.OrderEndpoint))
            {
                // StartsWith is case-sensitive here, so an endpoint such as "orders?..." is
                // rejected.
                if (!settings.OrderEndpoint.StartsWith("Orders"))
                {
                    throw new Exception(@"Orders endpoint must begin with ""Orders"".");
                }

                // The expand clause joins an existing query with & or starts one with ?; for
                // example, "Orders?$filter=X" becomes
                // "Orders?$filter=X&$expand=Items($expand=Promotions)".
                if (settings.OrderEndpoint.Contains("?"))
                {
                    endpoint = settings.OrderEndpoint + "&$expand=Items($expand=Promotions)";
                }
                else
                {
                    endpoint = settings.OrderEndpoint + "?$expand=Items($expand=Promotions)";
                }
            }

            if (settings.RecordLimit != null)
            {
                maxRecordLimit = (int)settings.RecordLimit;
            }

            string url = BuildEndpoint(endpoint);

            List<Order> orders = GetDatas<Order>(url);

            // The limit is applied only after every page has been fetched; with 300 orders and a
            // limit of 50, all 300 are requested and the first 50 are returned.
            return orders.Take(maxRecordLimit).ToList();
        }


        public void ShipOrder(int orderId)
        {
            TraceWriter.Info(string.Format("ShipOrder({0})", orderId));

            string endpoint = BuildShipmentEndpoint(orderId);
            // Marking an order shipped posts with no body to the same Ship endpoint that
            // CreateShipment posts a shipment to.
            ClientResponse<Order> response = PostData<Order>(endpoint);

            if (response.ResponseError != null)
            {
                throw new Exception(response.ResponseError.Message);
            }
        }


        public void ExportOrder(int orderId)
        {
            TraceWriter.Write(string.Format("ExportOrder({0})", orderId));

            string endpoint = BuildOrderExportEndpoint(orderId);
            ClientResponse<Order> response = PostData<Order>(endpoint);

            if (response.ResponseError != null)
            {
                throw new Exception(response.ResponseError.Message);
            }
        }


        public void UnExportOrder(int orderId)
        {
            TraceWriter.Write(string.Format("UnExportOrder({0})", orderId));

            string endpoint = BuildOrderExportEndpoint(orderId);
            // UnExportOrder sends a DELETE to the same Export endpoint that ExportOrder posts to.
            ClientResponse<Order> response = DeleteData<Order>(endpoint);

            if (response.ResponseError != null)
            {
                throw new Exception(response.ResponseError.Message);
            }
        }


        public void UpdateOrder(int orderId, Dictionary<string, object> order)
        {
            TraceWriter.Write(string.Format("UpdateOrder({0})", orderId));

            string endpoint = BuildOrderEndpoint(orderId);
            // The dictionary becomes the PUT body; the order id travels only in the endpoint path.
            string json = Helper.BuildJson(order);

            ClientResponse<Order> response = PutData<Order>(endpoint, json);

            if (response.ResponseError != null)
            {
                throw new Exception(response.ResponseError.Message);
            }
        }


        public void CreateShipment(int orderId, Dictionary<string, object> shipment)
        {
            TraceWriter.Write(string.Format("CreateShipment({0})", orderId));

            string endpoint = BuildShipmentEndpoint(orderId);
            string json = Helper.BuildJson(shipment);
            // The built object is nested under a Value property; if BuildJson gives
            // {"TrackingNumber":"X"}, the body sent is { "Value": {"TrackingNumber":"X"} }.
            json = "{ \"Value\": " + json + " }";

            ClientResponse<Shipment> response = PostData<Shipment>(endpoint, json);

            if (response.ResponseError != null)
            {
                throw new Exception(response.ResponseError.Message);
            }
        }



        public string BuildOrderEndpoint(int orderId)
        {
            TraceWriter.Write(string.Format("BuildOrderEndpoint({0})", orderId));

            // The OData expand clause asks for each order's items, with their promotions, in the
            // same reply.
            string endpoint = String.Format(@"Orders({0})?$expand=Items($expand=Promotions)", orderId);
            return BuildEndpoint(endpoint);
        }


        public string BuildOrderExportEndpoint(int orderId)
        {
            TraceWriter.Write(string.Format("BuildOrderExportEndpoint({0})", orderId));

            return BuildEndpoint(String.Format(@"Orders({0})/Export", orderId));
        }


        public string BuildShipmentEndpoint(int orderId)
        {
            TraceWriter.Write(string.Format("BuildShipmentEndpoint({0})", orderId));

            return BuildEndpoint(String.Format(@"Orders({0})/Ship", orderId));
        }


        private string BuildEndpoint(string entity)
        {
            TraceWriter.Write("BuildEndpoint(" + entity + ")");

            // The access token is added as a query parameter, joined with & when the path already
            // has a query; "Orders(12)/Ship" becomes "v1/Orders(12)/Ship?access_token=...", while
            // the expanded order path gets "&access_token=...".
            if(entity.Contains("?"))
            {
                return "v1/" + entity + "&access_token=" + _authToken.AccessToken;
            }
            return "v1/" + entity + "?access_token=" + _authToken.AccessToken;
        }


        /*******************************
         *****   XML RECORDS SOURCE    *
         *******************************/

        public string XmlDocumentOrders()
        {
            TraceWriter.Write("XmlDocumentOrders()");

            return XmlDocumentOrders(new ReaderOptions());
        }


        public string XmlDocumentOrders(ReaderOptions settings)
        {
            TraceWriter.Info("XmlDocumentOrders(settings)");

            IManXmlDocument xmlDoc = new IManXmlDocument();
            // Each Order record holds OrderItem records, which hold OrderItemPromotion and
            // OrderItemAdjustment sets, plus Fulfillment records holding FulfillmentItem sets and
            // an OrderAdjustment set.
            XmlElement orderRecords = xmlDoc.NewRecordsElement("Order");
            xmlDoc.AppendChild(orderRecords);

            List<Order> orders = GetOrders(settings);

            if (orders.Count > 0)
            {
                TraceWriter.Write(string.Format("Found [{0}] Orders.", orders.Count));

                // The property name lists are read once per call and reused for every order and
                // child record.
                List<string> orderFields = Helper.GetProperties<Order>();
                List<string> orderItemFields = Helper.GetProperties<OrderItem>();
                List<string> orderItemAdjFields = Helper.GetProperties<OrderItemAdjustment>();
                List<string> orderItemPromoFields = Helper.GetProperties<Promotion>();
                List<string> orderFulFields = Helper.GetProperties<Fulfillment>();
                List<string> orderFulItemFields = Helper.GetProperties<FulfillmentItem>();
                List<string> orderAdjFields = Helper.GetProperties<OrderAdjustment>();

                foreach (Order order in orders)
                {
                    TraceWriter.Write(string.Format("Processing OrderID [{0}]", order.ID));

                    #region BUILD ORDER RECORD

                    XmlElement orderNode = xmlDoc.NewRecordElement();
                    xmlDoc.AppendFieldValueChildren(orderNode, order, orderFields);

                    // Each child records element is appended even when its collection is null or
                    // empty, so every record carries the same set of child elements.
                    XmlElement orderItemRecords = xmlDoc.NewRecordsElement("OrderItem");
                    orderNode.AppendChild(orderItemRecords);

                    // With ?., a null list makes the comparison false, so it is treated like an
                    // empty one.
                    if (order.Items?.Count > 0)
                    { 
                        TraceWriter.Info(string.Format("Found [{0}] OrderItems.", order.Items.Count));

                        foreach (OrderItem itm in order.Items)
                        {
                            XmlElement orderItemNode = xmlDoc.NewRecordElement();
                            xmlDoc.AppendFieldValueChildren(orderItemNode, itm, orderItemFields);

                            XmlElement orderItemPromoRecords = xmlDoc.NewRecordsElement("OrderItemPromotion");
                            orderItemNode.AppendChild(orderItemPromoRecords);

                            if (itm.Promotions?.Count > 0)
                            {
                                TraceWriter.Info(string.Format("Found [{0}] Order Item Promotions.", itm.Promotions.Count));

                                foreach (Promotion orderItemPromo in itm.Promotions)
                                {
                                    XmlElement orderItemPromoNode = xmlDoc.NewRecordElement();
                                    xmlDoc.AppendFieldValueChildren(orderItemPromoNode, orderItemPromo, orderItemPromoFields);
                                    orderItemPromoRecords.AppendChild(orderItemPromoNode);
                                }
                            }

                            XmlElement orderItemAdjRecords = xmlDoc.NewRecordsElement("OrderItemAdjustment");
                            orderItemNode.AppendChild(orderItemAdjRecords);

                            if (itm.Adjustments?.Count > 0)
                            {
                                TraceWriter.Info(string.Format("Found [{0}] Order Item Adjustments.", itm.Adjustments.Count));

                                foreach (OrderItemAdjustment orderItemAdj in itm.Adjustments)
                                {
                                    XmlElement orderItemAdjNode = xmlDoc.NewRecordElement();
                                    xmlDoc.AppendFieldValueChildren(orderItemAdjNode, orderItemAdj, orderItemAdjFields);
                                    orderItemAdjRecords.AppendChild(orderItemAdjNode);
                                }
                            }

                            // The item node is attached to its parent only after its promotion and
                            // adjustment children are filled.
                            orderItemRecords.AppendChild(orderItemNode);
                        }
                    }

                    XmlElement orderFulRecords = xmlDoc.NewRecordsElement("Fulfillment");
                    orderNode.AppendChild(orderFulRecords);

                    if (order.Fulfillments?.Count > 0)
                    {
                        TraceWriter.Info(string.Format("Found [{0}] Order Fulfillments.", order.Fulfillments.Count));

                        foreach (Fulfillment ful in order.Fulfillments)
                        {
                            XmlElement orderFulNode = xmlDoc.NewRecordElement();
                            xmlDoc.AppendFieldValueChildren(orderFulNode, ful, orderFulFields);

                            XmlElement orderFulRecord = xmlDoc.NewRecordsElement("FulfillmentItem");
                            orderFulNode.AppendChild(orderFulRecord);

                            if (ful.Items?.Count > 0)
                            {
                                TraceWriter.Info(string.Format("Found [{0}] Order Fulfillment Items.", ful.Items.Count));

                                foreach (FulfillmentItem orderFulItm in ful.Items)
                                {
                                    XmlElement orderFulItmNode = xmlDoc.NewRecordElement();
                                    xmlDoc.AppendFieldValueChildren(orderFulItmNode, orderFulItm, orderFulItemFields);
                                    orderFulRecord.AppendChild(orderFulItmNode);
                                }
                            }

                            orderFulRecords.AppendChild(orderFulNode);
                        }
                    }

                    XmlElement orderAdjRecords = xmlDoc.NewRecordsElement("OrderAdjustment");
                    orderNode.AppendChild(orderAdjRecords);

                    if (order.Adjustments?.Count > 0)
                    {
                        TraceWriter.Info(string.Format("Found [{0}] Order Adjustments.", order.Adjustments.Count));

                        foreach (OrderAdjustment adj in order.Adjustments)
                        {
                            XmlElement orderAdjNode = xmlDoc.NewRecordElement();
                            xmlDoc.AppendFieldValueChildren(orderAdjNode, adj, orderAdjFields);
                            orderAdjRecords.AppendChild(orderAdjNode);
                        }
                    }

                    orderRecords.AppendChild(orderNode);
                    #endregion
                }
            }

            // When there are no orders, the result is only the empty Order records element.
            return xmlDoc.OuterXml;
        }

        /*******************************
        *****     PRIVATE METHODS     ***
        *******************************/

        public AuthToken GetNewAccessToken()
        {
            TraceWriter.Info("GetNewAccessToken()");

            // The refresh grant goes in a form-encoded body, and the Basic header carries the
            // application id and shared secret.
            RestRequest request = new RestRequest(AUTH_TOKEN_ENDPOINT);
            string content = string.Format(REFRESH_TOKEN_FORMAT_STRING, _refreshToken);
            request.AddHeader(CONTENT_TYPE_HEADER, CONTENT_TYPE_AUTH);
            request.AddHeader(AUTH_HEADER, GetBasicAuthHeader());
            // RestSharp uses a body parameter's name as its content type, so this body is sent
            // form-encoded.
            request.AddParameter(CONTENT_TYPE_AUTH, content, ParameterType.RequestBody);
            IRestResponse<AuthToken> response = Post<AuthToken>(request);
            ClientResponse<AuthToken> parsedResponse = HandleResponse(response);

            if (parsedResponse.ResponseError != null)
            {
                throw new Exception("Error when attempting to get new AccessToken from ChannelAdvisor: [" + parsedResponse.ResponseError.Message + "]");
            }

            return parsedResponse.Data;
        }


        private string GetBasicAuthHeader()
        {
            string token =  _applicationId + ":" + _sharedSecret;
            // The id and secret are joined with a colon, turned into bytes with Encoding.Default
            // and Base64 encoded.
            return BASIC_PREFIX + Convert.ToBase64String(Encoding.Default.GetBytes(token));
        }


        private ClientResponse<T> GetData<T>(string endpoint) where T : new()
        {
            RestRequest request = new RestRequest(endpoint);

            IRestResponse<T> restResponse = Get<T>(request);
            return HandleResponse(restResponse);
        }


        private List<T> GetDatas<T>(string endpoint)
        {
            TraceWriter.Info("GetDatas()");

            List<T> returnList = new List<T> { };

            // Pages are followed through NextLink until a page has no next link or comes back with
            // an empty body.
            while (endpoint != null)
            {
                // An absolute next link is cut down to a path relative to the RestClient base
                // address.
                if (endpoint.StartsWith(_url))
                {
                    endpoint = endpoint.Substring(_url.Length);
                }

                ClientResponse<OData<List<T>>> response = GetData<OData<List<T>>>(endpoint);

                if (response != null)
                {
                    if (response.ResponseError != null)
                    {
                        throw new Exception(response.ResponseError.Message);
                    }

                    if (!string.IsNullOrEmpty(response.Content))
                    {
                        // Each page is parsed from Content with Json.NET; a page whose Value is
                        // null adds no records, but its NextLink is still followed.
                        OData<List<T>> data = DeserializeJsonResponse<OData<List<T>>>(response.Content);

                        if (data.Value != null)
                        {
                            foreach (T record in data.Value)
                            {
                                returnList.Add(record);
                            }
                        }

                        endpoint = data.NextLink;
                    }
                    else
                    {
                        endpoint = null;
                    }
                }
            }

            return returnList;
        }


        private ClientResponse<T> PostData<T>(string endpoint, string json) where T : new()
        {
            RestRequest request = new RestRequest(endpoint);
            // As in GetNewAccessToken, the parameter name sets the body's content type, here JSON.
            request.AddParameter(CONTENT_TYPE, json, ParameterType.RequestBody);

            IRestResponse<T> restResponse = Post<T>(request);
            return HandleResponse(restResponse);
        }


        private ClientResponse<T> PostData<T>(string endpoint) where T : new()
        {
            RestRequest request = new RestRequest(endpoint);

            IRestResponse<T> restResponse = Post<T>(request);
            return HandleResponse(restResponse);
        }


        private ClientResponse<T> PutData<T>(string endpoint, string json) where T : new()
        {
            RestRequest request = new RestRequest(endpoint);
            // The PUT also sets the Content-Type header itself, as well as naming the body
            // parameter with the same type.
            request.AddHeader(CONTENT_TYPE_HEADER, CONTENT_TYPE);
            request.AddParameter(CONTENT_TYPE, json, ParameterType.RequestBody);

            IRestResponse<T> restResponse = Put<T>(request);
            return HandleResponse(restResponse);
        }


        private ClientResponse<T> DeleteData<T>(string endpoint) where T : new()
        {
            RestRequest request = new RestRequest(endpoint);

            IRestResponse<T> restResponse = Delete<T>(request);
            return HandleResponse(restResponse);
        }


        private IRestResponse<T> Get<T>(IRestRequest request) where T : new()
        {
            request.Method = Method.GET;
            return Execute<T>(request);
        }


        private IRestResponse<T> Post<T>(IRestRequest request) where T : new()
        {
            request.Method = Method.POST;
            return Execute<T>(request);
        }

        private IRestResponse<T> Put<T>(IRestRequest request) where T : new()
        {
            request.Method = Method.PUT;
            return Execute<T>(request);
        }


        private IRestResponse<T> Delete<T>(IRestRequest request) where T : new()
        {
            request.Method = Method.DELETE;
            return Execute<T>(request);
        }


        private IRestResponse<T> Execute<T>(IRestRequest restRequest) where T : new()
        {
            // Every request is marked JSON, including the token request, whose body keeps the form
            // content type from its own parameter.
            restRequest.RequestFormat = DataFormat.Json;
            return ProcessRequest<T>(restRequest);
        }


        private IRestResponse<T> ProcessRequest<T>(IRestRequest request) where T : new()
        {
            int attemptCount = 0;

            do
            {
                IRestResponse<T> response = _client.Execute<T>(request);

                // Only a 500 is retried; any other status, including other errors, is returned at
                // once for HandleResponse to judge.
                if(response.StatusCode == HttpStatusCode.InternalServerError)  //HTTP response code 500
                {
                    ++attemptCount;

                    TraceWriter.Error(string.Format(
                        "Internal Server Error encountered when attempting RestRequest.  Request attempt {0}.", attemptCount));

                    TraceWriter.Error("Response Content: " + response.Content);

                    // The wait also follows the final failed attempt, before the exception is
                    // thrown.
                    Thread.Sleep(API_FAIL_WAIT_SECONDS * 1000);
                }
                else
                {
                    return response;
                }
            } while (attemptCount < API_FAIL_ATTEMPT_RETRIES);

            // After ten 500 replies, attemptCount reaches 10, the loop ends and the call fails
            // here.
            throw new Exception(string.Format("API Call failed due to Internal Server Error.  Giving up after {0} attempts.", API_FAIL_ATTEMPT_RETRIES));
        }


        private static ClientResponse<T> HandleResponse<T>(IRestResponse<T> response)
        {
            TraceWriter.Info("HandleResponse()");

            // A null response gives back an empty ClientResponse with no error set.
            ClientResponse<T> parsedResponse = new ClientResponse<T>();

            if (response != null)
            {
                parsedResponse.RestResponse = response;

                if (response.Data != null)
                {
                    parsedResponse.Data = response.Data;
                }

                if (!string.IsNullOrEmpty(response.Content))
                {
                    // Token replies are not traced, which keeps the access token out of the log.
                    if (typeof(T) != typeof(AuthToken))
                    {
                        TraceWriter.Info("Response Content: [" + response.Content + "]");
                    }
                    parsedResponse.Content = response.Content;
                }

                // Only 200, 201, 202 and 204 count as success; any other status tries to read an
                // Error object from the body.
                if (response.StatusCode != HttpStatusCode.OK && 
                    response.StatusCode != HttpStatusCode.Created && 
                    response.StatusCode != HttpStatusCode.Accepted &&
                    response.StatusCode != HttpStatusCode.NoContent)
                {
                    try
                    {
                        Error error = JsonConvert.DeserializeObject<Error>(response.Content);

                        // If the body yields no Error object, for instance because it is empty,
                        // ResponseError stays null and callers see no error.
                        if (error != null)
                        {
                            string message = "Invalid response back from Channel Advisor.";

                            if (!string.IsNullOrEmpty(error.Code))
                            {
                                message += "  Code: " + error.Code + ".";
                            }

                            if (!string.IsNullOrEmpty(error.Message))
                            {
                                message += "  Message: " + error.Message;
                            }

                            if (!string.IsNullOrEmpty(response.Content))
                            {
                                message += "  Content: " + response.Content;
                            }

                            TraceWriter.Error(message);

                            // The composed message replaces the Error's own message, and callers
                            // use it as their exception text.
                            error.Message = message;
                            parsedResponse.ResponseError = error;
                        }
                    }
                    catch (JsonSerializationException jse)
                    {
                        TraceWriter.Fatal(jse);
                        // A body that fails with JsonSerializationException is traced and rethrown
                        // rather than turned into a ResponseError.
                        throw;
                    }
                }

                // A failure that RestSharp recorded is thrown after the status check, so it takes
                // the place of any ResponseError set above.
                if(response.ErrorException != null)
                {
                    throw response.ErrorException;
                }

            }

            return parsedResponse;
        }


        private static T DeserializeJsonResponse<T>(string jsonResponse)
        {
            // The whole page body is written to the trace before it is parsed.
            TraceWriter.Write("JSON: " + jsonResponse);

            try
            {
                return JsonConvert.DeserializeObject<T>(jsonResponse);
            }
            catch (Exception x)
            {
                TraceWriter.Fatal(x);
                throw;
            }
        }
    }
}
