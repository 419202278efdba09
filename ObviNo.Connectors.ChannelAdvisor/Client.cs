/*
 * Talks to the ChannelAdvisor REST API through RestSharp. Construction checks the credentials and
 * at once trades the refresh token for an access token, and every endpoint built afterwards
 * carries that token as an access_token query parameter. Reads go through GetData for one object
 * or through GetDatas, which follows OData next links and joins the pages. Writes go through
 * PostData, PutData and DeleteData. Every verb passes through Execute and then HandleResponse,
 * which turns a failed status body into a ResponseError that the public methods raise as an
 * exception. XmlDocumentOrders joins the orders, their separately fetched items and their nested
 * collections into one Records XML document.
 */
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using System;
using RestSharp;
using Newtonsoft.Json;
using System.Text;
using Realisable.Utils;
using Realisable.Utils.DTO;

namespace ObviNo.Connectors.ChannelAdvisor
{
	public class Client
	{
		private string _refreshToken;
		private string _applicationId;
		private string _sharedSecret;
		/// <summary>
		/// Assigned only in Init. BuildEndpoint reads its AccessToken each time a URL is built, so
		/// construction must succeed before any request can be made.
		/// </summary>
		private AuthToken _authToken;
		private RestClient _client;
		/// <summary>
		/// Comes from the CHANNELADVISORURL setting when that setting exists, otherwise from the
		/// public API root. GetDatas shortens only those next links that begin with exactly this
		/// text.
		/// </summary>
		private readonly string _url = ConfigurationUtil.HasConfigSetting("CHANNELADVISORURL") ? ConfigurationUtil.ConfigurationSetting("CHANNELADVISORURL") : "https://api.channeladvisor.com/";

		private const string AUTH_HEADER = "Authorization";
		private const string BASIC_PREFIX = "Basic ";
		private const string CONTENT_TYPE_HEADER = "Content-Type";
		private const string CONTENT_TYPE = "application/json";
		private const string CONTENT_TYPE_AUTH = "application/x-www-form-urlencoded";
		/// <summary>
		/// The refresh token is inserted as given; token abc gives
		/// grant_type=refresh_token&amp;refresh_token=abc.
		/// </summary>
		private const string REFRESH_TOKEN_FORMAT_STRING = "grant_type=refresh_token&refresh_token={0}";

		public Client(string applicationId, string sharedSecret, string refreshToken)
		{
			Init(applicationId, sharedSecret, refreshToken);
		}

		/// <summary>
		/// Maps the platform's connector record onto the credentials: UserId becomes the
		/// application id, Password the shared secret and Company the refresh token. This matches
		/// the field names in the messages Init throws.
		/// </summary>
		public Client(SystemConnectorDTO system)
		{
			Init(system.UserId, system.Password, system.Company);
		}

		/// <summary>
		/// All three values are checked, null and empty alike, before any network call is made.
		/// </summary>
		private void Init(string applicationId, string sharedSecret, string refreshToken)
		{
			TraceWriter.Write("Init({0})", applicationId);

			if (string.IsNullOrEmpty(applicationId))
				throw new ArgumentNullException("Username cannot be blank.");
			if (string.IsNullOrEmpty(sharedSecret))
				throw new ArgumentNullException("Password cannot be blank.");
			if (string.IsNullOrEmpty(refreshToken))
				throw new ArgumentNullException("Company cannot be blank.");

			_applicationId = applicationId;
			_sharedSecret = sharedSecret;
			_refreshToken = refreshToken;
			_client = new RestClient(_url);
			// Registering JsonNetSerializer for application/json means typed replies, AuthToken
			// included, are read by Newtonsoft and honour its JsonProperty names.
			_client.AddHandler(CONTENT_TYPE, () => new JsonNetSerializer());
			// The token request must come last, because the Basic header and the form body read
			// the fields assigned above. If it fails, the exception leaves the constructor and no
			// Client is returned.
			_authToken = GetNewAccessToken();
		}

		public Order GetOrder(int id)
		{
			TraceWriter.Write("GetOrder({0})", id);
			string endpoint = BuildOrderEndpoint(id);
			
			ClientResponse<Order> response = GetData<Order>(endpoint);
			if (response.ResponseError != null)
				throw new Exception(response.ResponseError.Message);
			
			// Once the error check passes, the raw Content is deserialized again with Newtonsoft
			// instead of using the typed Data.
			return JsonConvert.DeserializeObject<Order>(response.RestResponse.Content);
		}

		public List<Order> GetOrders()
		{
			TraceWriter.Write("GetOrders()");
			return GetOrders(new ReaderOptions());
		}

		/// <summary>
		/// A single OrderId takes precedence over any endpoint and returns a one-element list with
		/// no paging. A custom endpoint may carry its own query, such as Orders?$top=50, which
		/// BuildEndpoint then joins to the token with an ampersand.
		/// </summary>
		public List<Order> GetOrders(ReaderOptions settings)
		{
			TraceWriter.Write("GetOrders(settings)");

			string entity = "Orders";

			if (settings.OrderId.HasValue)
				return new List<Order> { GetOrder(settings.OrderId.Value) };

			if (!string.IsNullOrEmpty(settings.OrderEndpoint))
			{
				// The check is case-sensitive, so orders(1) is refused while OrdersXYZ passes.
				if (!settings.OrderEndpoint.StartsWith("Orders"))
					throw new Exception("Orders endpoint must begin with \"Orders\".");
				entity = settings.OrderEndpoint;
			}

			string endpoint = BuildEndpoint(entity);

			var orderData = GetDatas<Order>(endpoint);

			// RecordLimit is applied with Take to the joined list, after paging has ended.
			return settings.RecordLimit.HasValue ? orderData.Take(settings.RecordLimit.Value).ToList() : orderData;
		}

		/// <summary>
		/// Items come from their own paged collection. XmlDocumentOrders calls this once for each
		/// order.
		/// </summary>
		public List<OrderItem> GetOrderItems(int orderId)
		{
			TraceWriter.Write(string.Format("GetOrderItems({0})", orderId));
			string endpoint = BuildEndpoint(string.Format("Orders({0})/Items", orderId));
			return GetDatas<OrderItem>(endpoint);
		}

		#region POSTS

		/// <summary>
		/// Posts with no body to Orders(id)/Ship, the same endpoint to which CreateShipment posts a
		/// wrapped shipment.
		/// </summary>
		public void ShipOrder(int orderId)
		{
			TraceWriter.Write("ShipOrder({0})", orderId);
			string endpoint = BuildShipmentEndpoint(orderId);
			var response = PostData<Order>(endpoint);
			if (response.ResponseError != null)
				throw new Exception(response.ResponseError.Message);
		}

		/// <summary>
		/// Export and UnExportOrder use the same Orders(id)/Export endpoint and differ only in
		/// using POST versus DELETE.
		/// </summary>
		public void ExportOrder(int orderId)
		{
			TraceWriter.Write("ExportOrder({0})", orderId);
			string endpoint = BuildOrderExportEndpoint(orderId);
			var response = PostData<Order>(endpoint);
			if (response.ResponseError != null)
				throw new Exception(response.ResponseError.Message);
		}

		#endregion

		#region DELETES

		public void UnExportOrder(int orderId)
		{
			TraceWriter.Write("UnExportOrder({0})", orderId);
			string endpoint = BuildOrderExportEndpoint(orderId);
			var response = DeleteData<Order>(endpoint);
			if (response.ResponseError != null)
				throw new Exception(response.ResponseError.Message);
		}

		#endregion

		#region PUTS

		public void UpdateOrder(int orderId, Dictionary<string, object> order)
		{
			TraceWriter.Write("UpdateOrder({0})", orderId);

			string endpoint = BuildOrderEndpoint(orderId);

			var json = Helper.BuildJson(order);
			// PutData sets an explicit application/json header on this body.
			var response = PutData<Order>(endpoint, json);
			if (response.ResponseError != null)
				throw new Exception(response.ResponseError.Message);
		}

		public void CreateShipment(int orderId, Dictionary<string, object> shipment)
		{
			TraceWriter.Write("CreateShipment({0})", orderId);

			string endpoint = BuildShipmentEndpoint(orderId);

			var json = Helper.BuildJson(shipment);
			// The shipment object is nested under a Value key. If BuildJson gives
			// {"TrackingNumber":"1Z"}, the body becomes { "Value": {"TrackingNumber":"1Z"} }.
			json = @"{ ""Value"": " + json + " }";
			var response = PostData<Shipment>(endpoint, json);
			if (response.ResponseError != null)
				throw new Exception(response.ResponseError.Message);
		}

		#endregion

		#region Build Endpoints

		public string BuildOrderEndpoint(int orderId)
		{
			TraceWriter.Write("BuildOrderEndpoint({0})", orderId);
			return BuildEndpoint(string.Format("Orders({0})", orderId));
		}

		public string BuildOrderItemsEndpoint(int orderId)
		{
			TraceWriter.Write("BuildOrderItemsEndpoint({0})", orderId);
			return BuildEndpoint(string.Format("Orders({0})/Items", orderId));
		}

		public string BuildOrderExportEndpoint(int orderId)
		{
			TraceWriter.Write("BuildOrderExportEndpoint({0})", orderId);
			return BuildEndpoint(string.Format("Orders({0})/Export", orderId));
		}

		public string BuildShipmentEndpoint(int orderId)
		{
			TraceWriter.Write("BuildShipmentEndpoint({0})", orderId);
			return BuildEndpoint(string.Format("Orders({0})/Ship", orderId));
		}

		/// <summary>
		/// Prefixes v1/ and appends the token after ? or &amp;, depending on whether the entity
		/// already has a query. Orders(5) gives v1/Orders(5)?access_token=T, while Orders?$top=20
		/// gives v1/Orders?$top=20&amp;access_token=T.
		/// </summary>
		private string BuildEndpoint(string entity)
		{
			TraceWriter.Write("BuildEndpoint({0})", entity);
			if (entity.Contains("?"))
				return string.Format("v1/{0}&access_token={1}", entity, _authToken.AccessToken);
			return string.Format("v1/{0}?access_token={1}", entity, _authToken.AccessToken);
		}

		#endregion

		public string XmlDocumentOrders()
		{
			TraceWriter.Write("XmlDocumentOrders()");
			return XmlDocumentOrders(new ReaderOptions());
		}

		/// <summary>
		/// Each order Record holds its own fields plus OrderItem, Fulfillment and OrderAdjustment
		/// child sets, and each item holds OrderItemPromotion and OrderItemAdjustment sets. With no
		/// orders, the output is just the empty root set.
		/// </summary>
		public string XmlDocumentOrders(ReaderOptions settings)
		{
			TraceWriter.Write("XmlDocumentOrders(settings)");

			IManXmlDocument xmlDoc = new IManXmlDocument();

			XmlElement Records = xmlDoc.NewRecordsElement("Order");
			xmlDoc.AppendChild(Records);

			var orders = GetOrders(settings);

			if (orders.Count > 0)
			{
				TraceWriter.Write("Found [{0}] Orders.", orders.Count);

				// Property lists are read once, before the loop, and reused for every record of
				// their type.
				var propertyListOrder = Helper.GetProperties<Order>();
				var propertyListOrderItem = Helper.GetProperties<OrderItem>();
				var propertyListOrderItemAdjustment = Helper.GetProperties<OrderItemAdjustment>();
				var propertyListPromotion = Helper.GetProperties<Promotion>();
				var propertyListFulfillment = Helper.GetProperties<Fulfillment>();
				var propertyListFulfillmentItem = Helper.GetProperties<FulfillmentItem>();
				var propertyListOrderAdjustment = Helper.GetProperties<OrderAdjustment>();

				foreach (var order in orders)
				{
					TraceWriter.Write("Processing OrderID [{0}]", order.ID);

					XmlElement orderRecord = xmlDoc.NewRecordElement();
					xmlDoc.AppendFieldValueChildren(orderRecord, order, propertyListOrder);

					// A child set element is added even when it ends up with no records, so a
					// reader can always find it under its parent.
					XmlElement childRecordItems = xmlDoc.NewRecordsElement("OrderItem");
					orderRecord.AppendChild(childRecordItems);

					// This adds one more paged request for each order. An error there throws and
					// abandons the whole document.
					var orderItems = GetOrderItems(order.ID);
					if ((orderItems != null) && (orderItems.Count > 0))
					{
						TraceWriter.Write("Found [{0}] OrderItems.", orderItems.Count);

						foreach (var orderItem in orderItems)
						{
							XmlElement orderItemRecord = xmlDoc.NewRecordElement();
							xmlDoc.AppendFieldValueChildren(orderItemRecord, orderItem, propertyListOrderItem);

							XmlElement childRecordOrderItemPromotion = xmlDoc.NewRecordsElement("OrderItemPromotion");
							orderItemRecord.AppendChild(childRecordOrderItemPromotion);
							var itemPromotions = orderItem.Promotions;
							if ((itemPromotions != null) && (itemPromotions.Length > 0))
							{
								foreach (var itemPromotion in itemPromotions)
								{
									XmlElement promotionRecord = xmlDoc.NewRecordElement();
									xmlDoc.AppendFieldValueChildren(promotionRecord, itemPromotion, propertyListPromotion);
									childRecordOrderItemPromotion.AppendChild(promotionRecord);
								}
							}

							XmlElement childRecordOrderItemAdjustment = xmlDoc.NewRecordsElement("OrderItemAdjustment");
							orderItemRecord.AppendChild(childRecordOrderItemAdjustment);
							var orderItemAdjustments = orderItem.Adjustments;
							if ((orderItemAdjustments != null) && (orderItemAdjustments.Length > 0))
							{
								foreach (var orderItemAdjustment in orderItemAdjustments)
								{
									XmlElement orderItemAdjustmentRecord = xmlDoc.NewRecordElement();
									xmlDoc.AppendFieldValueChildren(orderItemAdjustmentRecord, orderItemAdjustment, propertyListOrderItemAdjustment);
									childRecordOrderItemAdjustment.AppendChild(orderItemAdjustmentRecord);
								}
							}

							childRecordItems.AppendChild(orderItemRecord);
						}
					}

					XmlElement childRecordFulfillment = xmlDoc.NewRecordsElement("Fulfillment");
					orderRecord.AppendChild(childRecordFulfillment);
					var fulfillments = order.Fulfillments;
					if ((fulfillments != null) && (fulfillments.Length > 0))
					{
						foreach (var fulfillment in fulfillments)
						{
							XmlElement fulfillmentRecord = xmlDoc.NewRecordElement();
							xmlDoc.AppendFieldValueChildren(fulfillmentRecord, fulfillment, propertyListFulfillment);

							XmlElement childRecordFulfillmentItem = xmlDoc.NewRecordsElement("FulfillmentItem");
							fulfillmentRecord.AppendChild(childRecordFulfillmentItem);
							var fulfillmentItems = fulfillment.Items;
							if ((fulfillmentItems != null) && (fulfillmentItems.Length > 0))
							{
								foreach (var fulfillmentItem in fulfillmentItems)
								{
									XmlElement fulfillmentItemRecord = xmlDoc.NewRecordElement();
									xmlDoc.AppendFieldValueChildren(fulfillmentItemRecord, fulfillmentItem, propertyListFulfillmentItem);
									childRecordFulfillmentItem.AppendChild(fulfillmentItemRecord);
								}
							}

							childRecordFulfillment.AppendChild(fulfillmentRecord);
						}
					}

					XmlElement childRecordOrderAdjustment = xmlDoc.NewRecordsElement("OrderAdjustment");
					orderRecord.AppendChild(childRecordOrderAdjustment);
					var orderAdjustments = order.Adjustments;
					if ((orderAdjustments != null) && (orderAdjustments.Length > 0))
					{
						foreach (var orderAdjustment in orderAdjustments)
						{
							XmlElement orderAdjustmentRecord = xmlDoc.NewRecordElement();
							xmlDoc.AppendFieldValueChildren(orderAdjustmentRecord, orderAdjustment, propertyListOrderAdjustment);
							childRecordOrderAdjustment.AppendChild(orderAdjustmentRecord);
						}
					}

					// Each record is appended to its parent only after all of its own child sets
					// have been filled.
					Records.AppendChild(orderRecord);
				}
			}

			return xmlDoc.OuterXml;
		}

		#region Authorization

		/// <summary>
		/// Posts the refresh-token grant to oauth2/token with Basic credentials and returns the
		/// typed AuthToken. Any error becomes an exception that includes the service's message.
		/// </summary>
		public AuthToken GetNewAccessToken()
		{
			TraceWriter.Write("GetNewAccessToken()");
			var request = new RestRequest("oauth2/token");
			var postString = string.Format(REFRESH_TOKEN_FORMAT_STRING, _refreshToken);

			request.AddHeader(CONTENT_TYPE_HEADER, CONTENT_TYPE_AUTH);
			request.AddHeader(AUTH_HEADER, GetBasicAuthHeader());
			// RestSharp takes a RequestBody parameter's name as the body's content type, so this
			// sends the form-encoded string.
			request.AddParameter(CONTENT_TYPE_AUTH, postString, ParameterType.RequestBody);

			var response = Post<AuthToken>(request);
			var clientResponse = HandleResponse(response);
			if (clientResponse.ResponseError != null)
				throw new Exception("Error when attempting to get new AccessToken from ChannelAdvisor: [" + clientResponse.ResponseError.Message + "]");
			return clientResponse.Data;
		}

		/// <summary>
		/// Encodes applicationId:sharedSecret in Base64 using the default code page. An id of a
		/// with a secret of b gives a:b and the header Basic YTpi.
		/// </summary>
		private string GetBasicAuthHeader()
		{
			string authHeader = string.Format("{0}:{1}", _applicationId, _sharedSecret);
			return BASIC_PREFIX + Convert.ToBase64String(Encoding.Default.GetBytes(authHeader));
		}

		#endregion

		#region Execute Methods

		private ClientResponse<T> GetData<T>(string endpoint) where T : new()
		{
			var request = new RestRequest(endpoint);
			var response = Get<T>(request);
			return HandleResponse(response);
		}

		/// <summary>
		/// Each page's Value entries are appended in order, and NextLink becomes the next endpoint.
		/// The loop stops when NextLink is null or a reply has no content. A page whose Value is
		/// null adds nothing, but paging still goes on.
		/// </summary>
		private List<T> GetDatas<T>(string endpoint)
		{
			List<T> results = new List<T>();

			while (endpoint != null)
			{
				//odata.nextLink holds the full URL; strip the base address
				if (endpoint.StartsWith(_url))
					endpoint = endpoint.Substring(_url.Length);

				// The request is typed, but the list is read below from Content by
				// DeserializeJsonResponse, which logs the raw JSON first.
				ClientResponse<OData<List<T>>> clientResult = GetData<OData<List<T>>>(endpoint);
				if ((clientResult != null) && (clientResult.ResponseError != null))
					throw new Exception(clientResult.ResponseError.Message);
				if ((clientResult != null) && (!string.IsNullOrEmpty(clientResult.Content)))
				{
					OData<List<T>> odata = DeserializeJsonResponse<OData<List<T>>>(clientResult.Content);

					if (odata.Value != null)
						foreach (var value in odata.Value)
							results.Add(value);

					endpoint = odata.NextLink;
				}
				else
					endpoint = null;
			}
			return results;
		}

		/// <summary>
		/// The body parameter's name, application/json, sets the request's content type.
		/// </summary>
		private ClientResponse<T> PostData<T>(string endpoint, string json) where T : new()
		{
			var request = new RestRequest(endpoint);
			request.AddParameter(CONTENT_TYPE, json, ParameterType.RequestBody);
			var response = Post<T>(request);
			return HandleResponse(response);
		}

		private ClientResponse<T> PostData<T>(string endpoint) where T : new()
		{
			var request = new RestRequest(endpoint);
			var response = Post<T>(request);
			return HandleResponse(response);
		}

		/// <summary>
		/// Content-Type is set both by the header and by the body parameter name.
		/// </summary>
		private ClientResponse<T> PutData<T>(string endpoint, string json) where T : new()
		{
			var request = new RestRequest(endpoint);

			request.AddHeader(CONTENT_TYPE_HEADER, CONTENT_TYPE);
			request.AddParameter(CONTENT_TYPE, json, ParameterType.RequestBody);

			var response = Put<T>(request);
			return HandleResponse(response);
		}

		private ClientResponse<T> DeleteData<T>(string endpoint) where T : new()
		{
			var request = new RestRequest(endpoint);
			var response = Delete<T>(request);
			return HandleResponse(response);
		}

		/// <summary>
		/// These verb helpers set Method on the request object they are given. GetNewAccessToken
		/// relies on Post to turn its request into a POST.
		/// </summary>
		private IRestResponse<T> Get<T>(IRestRequest request) where T : new()
		{
			request.Method = Method.GET;
			return Execute<T>(request, _client);
		}

		private IRestResponse<T> Post<T>(IRestRequest request) where T : new()
		{
			request.Method = Method.POST;
			return Execute<T>(request, _client);
		}

		private IRestResponse<T> Put<T>(IRestRequest request) where T : new()
		{
			request.Method = Method.PUT;
			return Execute<T>(request, _client);
		}

		private IRestResponse<T> Delete<T>(IRestRequest request) where T : new()
		{
			request.Method = Method.DELETE;
			return Execute<T>(request, _client);
		}

		private IRestResponse<T> Execute<T>(IRestRequest restRequest, IRestClient restClient) where T : new()
		{
			restRequest.RequestFormat = DataFormat.Json;
			return restClient.Execute<T>(restRequest);
		}

		/// <summary>
		/// Copies Data and Content into a ClientResponse. Any status other than 200, 201, 202 or
		/// 204 is treated as an error, and the body is then read as an Error. A null response gives
		/// an empty ClientResponse with no error.
		/// </summary>
		private ClientResponse<T> HandleResponse<T>(IRestResponse<T> response)
		{
			TraceWriter.Write("HandleResponse()");

			ClientResponse<T> clientResponse = new ClientResponse<T>();

			if (response != null)
			{
				clientResponse.RestResponse = response;

				if (response.Data != null)
					clientResponse.Data = response.Data;

				if (!string.IsNullOrEmpty(response.Content))
					clientResponse.Content = response.Content;

				if ((response.StatusCode != System.Net.HttpStatusCode.OK) &&
					(response.StatusCode != System.Net.HttpStatusCode.Created) &&
					(response.StatusCode != System.Net.HttpStatusCode.Accepted) &&
					(response.StatusCode != System.Net.HttpStatusCode.NoContent))
				{
					try
					{
						// ResponseError is set only when the body deserializes to a non-null
						// Error. A JsonSerializationException is logged and rethrown.
						var error = JsonConvert.DeserializeObject<Error>(response.Content);
						if (error != null)
						{
							TraceWriter.WriteError(string.Format("{0} - {1}", error.Code, error.Message));
							clientResponse.ResponseError = error;
						}
					}
					catch (JsonSerializationException ex)
					{
						TraceWriter.WriteException(ex);
						throw;
					}
				}

				// A transport failure is thrown after the status check, even when ResponseError
				// has already been set.
				if (response.ErrorException != null)
					throw response.ErrorException;
			}

			return clientResponse;
		}

		/// <summary>
		/// The full JSON is logged before parsing. A parse failure is logged, then rethrown with
		/// its original stack.
		/// </summary>
		private T DeserializeJsonResponse<T>(string jsonResponse)
		{
			TraceWriter.Write("JSON: " + jsonResponse);
			try
			{
				return JsonConvert.DeserializeObject<T>(jsonResponse);
			}
			catch (Exception ex)
			{
				TraceWriter.WriteException(ex);
				throw;
			}
		}
		#endregion
	}
}
