/*
 * Starts an in-process API server holding generated orders, then points the plug-ins at it through
 * an environment variable. It also supplies matching credentials, transform definitions and field
 * dictionaries for the tests. A reader or writer receives the credentials from System and a
 * definition from Transform, and finds the server through the variable. Dispose stops the server.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using ChannelAdvisorApi;
using Newtonsoft.Json.Linq;
using Realisable.JobDefinition;
using Realisable.Resources;
using Realisable.Utils.DTO;
using Xunit;

// The service address and the trace setting are process-wide, so tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace ChannelAdvisor.Tests
{
    /// <summary>Starts the ChannelAdvisor API stand-in on a free local port and points the plug-ins at it.</summary>
    internal sealed class StandIn : IDisposable
    {
        public StandIn(int orderCount, int pageSize)
        {
            // Binding to port 0 lets the operating system choose a free loopback port, which is
            // read back and then released for the server to take.
            TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();

            // The app ID, secret and refresh token are the same strings System returns, so
            // System's credentials are accepted. pageSize splits the orders into pages.
            Api = new ApiServer(port, Orders(orderCount), "app-id", "shared-secret", "refresh-token", pageSize);
            Api.Start();
            // The plug-ins take the service address from this variable.
            Environment.SetEnvironmentVariable("CHANNELADVISORURL", "http://127.0.0.1:" + port + "/");
        }

        public ApiServer Api { get; private set; }

        public SystemConnectorDTO System
        {
            // Built anew on every read, so callers may change their copy freely. UserId, Password
            // and Company carry the app ID, secret and refresh token given to the server.
            get { return new SystemConnectorDTO { SystemId = "CA", UserId = "app-id", Password = "shared-secret", Company = "refresh-token" }; }
        }

        /// <summary>"Name=Value" pairs as a dictionary.</summary>
        public static Dictionary<string, string> Fields(IEnumerable<string> pairs)
        {
            // Splits at the first '=' only, so "OptionOrderEndpoint=Orders?exported=false" keeps
            // "Orders?exported=false" as its value, and "ID=" gives an empty value. A repeated
            // name makes ToDictionary throw, and a pair without '=' fails on p[1].
            return pairs.Select(p => p.Split(new[] { '=' }, 2)).ToDictionary(p => p[0], p => p[1]);
        }

        public static TransformDefinition Transform(string importType, params string[] options)
        {
            // "T1" reappears as the second column of every audit line.
            TransformDefinition transform = new TransformDefinition { TransformId = "T1" };
            transform.Options[GlobalResources.SYS_CONNECT_TRAN_TYPE_OPT] = importType;
            // Options share one dictionary with the import type, so a pair with the same key would
            // replace it.
            foreach (var option in Fields(options))
                transform.Options[option.Key] = option.Value;
            return transform;
        }

        public void Dispose()
        {
            Api.Dispose();
        }

        /// <summary>Orders 1..count, each with one item, promotion, item adjustment, fulfillment and adjustment; every third is exported.</summary>
        private static JArray Orders(int count)
        {
            // Child IDs derive from the order ID. For order 2: item 20, promotion 200, item
            // adjustment 201, fulfillment 2000, fulfillment item 2001, order adjustment 20000,
            // TotalPrice 21.0, and IsExported false since 2 is not a multiple of 3.
            return new JArray(Enumerable.Range(1, count).Select(id => JObject.FromObject(new
            {
                ID = id,
                SiteOrderID = "S" + id,
                TotalPrice = 10.5m * id,
                ShippingStatus = "Unshipped",
                IsExported = id % 3 == 0,
                Items = new[]
                {
                    new
                    {
                        // This item ID is what fulfillment items and pushed shipments refer to as
                        // OrderItemID.
                        ID = id * 10, OrderID = id, ProductID = 500 + id, Sku = "SKU" + id, Quantity = 2,
                        Promotions = new[] { new { ID = id * 100, OrderItemID = id * 10, Code = "XMAS", Amount = 1.5m } },
                        Adjustments = new[] { new { ID = id * 100 + 1, OrderItemID = id * 10, Quantity = 1, Reason = "CouldNotShip", Type = "Cancellation" } }
                    }
                },
                Fulfillments = new[]
                {
                    new
                    {
                        // Tracking numbers follow the order ID: "T1", "T2" and so on.
                        ID = id * 1000, OrderID = id, Type = "Ship", TrackingNumber = "T" + id,
                        Items = new[] { new { ID = id * 1000 + 1, FulfillmentID = id * 1000, OrderItemID = id * 10, Sku = "SKU" + id, Quantity = 2 } }
                    }
                },
                Adjustments = new[] { new { ID = id * 10000, OrderID = id, Reason = "BuyerCanceled", Type = "Refund", Comment = "late" } }
            })));
        }
    }
}
