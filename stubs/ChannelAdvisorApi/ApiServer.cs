// Stands in for the ChannelAdvisor REST API: an HTTP server that keeps its orders in memory and
// answers the calls that the plug-ins' Clients make (token refresh, orders by page, one order, its
// items, order updates, the export mark and shipping).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace ChannelAdvisorApi
{
    public class ApiServer : IDisposable
    {
        private static readonly Regex OrdersPath = new Regex(@"^/v1/Orders(?:\((\d+)\))?(?:/(Items|Export|Ship))?$");

        private readonly HttpListener _listener = new HttpListener();
        private readonly HashSet<string> _accessTokens = new HashSet<string>();
        private readonly string _basicAuthorization;
        private readonly string _refreshToken;
        private readonly int _pageSize;

        public ApiServer(int port, JArray orders, string applicationId, string sharedSecret, string refreshToken, int pageSize)
        {
            Orders = orders;
            _basicAuthorization = "Basic " + Convert.ToBase64String(Encoding.UTF8.GetBytes(applicationId + ":" + sharedSecret));
            _refreshToken = refreshToken;
            _pageSize = pageSize;
            _listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
            _listener.Prefixes.Add("http://localhost:" + port + "/");
        }

        /// <summary>The orders, each with its Items, Fulfillments, Adjustments and IsExported mark.</summary>
        public JArray Orders { get; private set; }

        public void Start()
        {
            _listener.Start();
            new Thread(Listen) { IsBackground = true }.Start();
        }

        public void Dispose()
        {
            _listener.Close();
        }

        public JObject Order(int id)
        {
            return Orders.Cast<JObject>().FirstOrDefault(o => (int)o["ID"] == id);
        }

        private void Listen()
        {
            while (_listener.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    context = _listener.GetContext();
                }
                catch (Exception) when (!_listener.IsListening)
                {
                    return;
                }
                Handle(context);
            }
        }

        private void Handle(HttpListenerContext context)
        {
            HttpListenerResponse response = context.Response;
            JToken answer;
            try
            {
                answer = Answer(context.Request, new StreamReader(context.Request.InputStream).ReadToEnd());
                response.StatusCode = answer == null ? 204 : 200;
            }
            catch (ApiException ex)
            {
                answer = new JObject { ["code"] = ex.Code, ["message"] = ex.Message };
                response.StatusCode = ex.Status;
            }
            if (answer != null)
            {
                byte[] content = Encoding.UTF8.GetBytes(answer.ToString(Formatting.None));
                response.ContentType = "application/json; charset=utf-8";
                response.OutputStream.Write(content, 0, content.Length);
            }
            response.Close();
        }

        private JToken Answer(HttpListenerRequest request, string body)
        {
            string path = request.Url.AbsolutePath;
            if (request.HttpMethod == "POST" && path == "/oauth2/token")
                return NewAccessToken(request, body);

            if (!_accessTokens.Contains(request.QueryString["access_token"] ?? string.Empty))
                throw new ApiException(401, "Unauthorized", "The access token is missing or not valid.");

            Match match = OrdersPath.Match(path);
            if (!match.Success)
                throw new ApiException(404, "NotFound", "No resource at " + path + ".");
            if (!match.Groups[1].Success)
            {
                if (request.HttpMethod == "GET" && !match.Groups[2].Success)
                    return OrdersPage(request);
                throw new ApiException(404, "NotFound", "No resource at " + path + ".");
            }

            int id = int.Parse(match.Groups[1].Value);
            JObject order = Order(id);
            if (order == null)
                throw new ApiException(404, "NotFound", "Order " + id + " does not exist.");

            switch (request.HttpMethod + " " + match.Groups[2].Value)
            {
                case "GET ":
                    return order;
                case "GET Items":
                    return new JObject { ["value"] = order["Items"] ?? new JArray() };
                case "PUT ":
                    foreach (JProperty property in JObject.Parse(body).Properties())
                        order[property.Name] = property.Value;
                    return null;
                case "POST Export":
                    order["IsExported"] = true;
                    return null;
                case "DELETE Export":
                    order["IsExported"] = false;
                    return null;
                case "POST Ship":
                    Ship(order, body);
                    return null;
                default:
                    throw new ApiException(404, "NotFound", "No " + request.HttpMethod + " at " + path + ".");
            }
        }

        private JToken NewAccessToken(HttpListenerRequest request, string body)
        {
            if (request.Headers["Authorization"] != _basicAuthorization ||
                body != "grant_type=refresh_token&refresh_token=" + _refreshToken)
                throw new ApiException(401, "invalid_grant", "The application id, shared secret or refresh token is not valid.");

            string accessToken = Guid.NewGuid().ToString("N");
            // Tokens added here are never removed, so in this stub they never lapse. Under OAuth
            // 2.0, expires_in gives a lifetime in seconds after which the token is no longer
            // accepted.
            _accessTokens.Add(accessToken);
            return new JObject { ["access_token"] = accessToken, ["token_type"] = "bearer", ["expires_in"] = 3600 };
        }

        /// <summary>One page of orders from $skip on, filtered on the export mark when exported= is given.</summary>
        private JToken OrdersPage(HttpListenerRequest request)
        {
            IEnumerable<JToken> orders = Orders;
            string exported = request.QueryString["exported"];
            if (exported != null)
                orders = orders.Where(o => ((bool?)o["IsExported"] ?? false) == bool.Parse(exported));
            List<JToken> found = orders.ToList();

            int skip = int.Parse(request.QueryString["$skip"] ?? "0");
            JObject page = new JObject { ["value"] = new JArray(found.Skip(skip).Take(_pageSize)) };
            if (skip + _pageSize < found.Count)
            {
                IEnumerable<string> query = request.Url.Query.TrimStart('?').Split('&').Where(p => !p.StartsWith("$skip="));
                page["@odata.nextLink"] = request.Url.GetLeftPart(UriPartial.Path) + "?" + string.Join("&", query) + "&$skip=" + (skip + _pageSize);
            }
            return page;
        }

        /// <summary>Marks the order shipped; a body {"Value": {...}} also adds a fulfillment of all its items.</summary>
        private void Ship(JObject order, string body)
        {
            order["ShippingStatus"] = "Shipped";
            order["ShippingDateUtc"] = DateTime.UtcNow;
            if (string.IsNullOrWhiteSpace(body))
                return;

            int fulfillmentId = NextId("[*].Fulfillments[*].ID");
            int itemId = NextId("[*].Fulfillments[*].Items[*].ID");
            JObject fulfillment = new JObject { ["ID"] = fulfillmentId, ["OrderID"] = order["ID"], ["Type"] = "Ship" };
            foreach (JProperty property in ((JObject)JObject.Parse(body)["Value"]).Properties())
                fulfillment[property.Name] = property.Value;
            fulfillment["Items"] = new JArray((order["Items"] ?? new JArray()).Select(item => new JObject
            {
                ["ID"] = itemId++,
                ["FulfillmentID"] = fulfillmentId,
                ["OrderItemID"] = item["ID"],
                ["ProductID"] = item["ProductID"],
                ["Sku"] = item["Sku"],
                ["Quantity"] = item["Quantity"]
            }));
            if (order["Fulfillments"] == null)
                order["Fulfillments"] = new JArray();
            ((JArray)order["Fulfillments"]).Add(fulfillment);
        }

        private int NextId(string path)
        {
            return Orders.SelectTokens(path).Select(t => (int)t).DefaultIfEmpty(0).Max() + 1;
        }

        private class ApiException : Exception
        {
            public ApiException(int status, string code, string message) : base(message)
            {
                Status = status;
                Code = code;
            }

            public int Status { get; private set; }

            public string Code { get; private set; }
        }
    }
}
