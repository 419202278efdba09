using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Realisable.Data.Transform;
using Realisable.Utils.DTO;
using Xunit;

namespace ChannelAdvisor.Tests
{
    /// <summary>Pulls orders from the API stand-in through a plug-in's reader, as the host does.</summary>
    public abstract class PullDataInteropTests<TReader> : IDisposable where TReader : IReader, new()
    {
        private readonly StandIn _standIn = new StandIn(40, 16);

        public void Dispose()
        {
            _standIn.Dispose();
        }

        protected SystemConnectorDTO System
        {
            // Each read yields a new DTO, so a test may change the returned copy's credentials
            // without affecting other pulls.
            get { return _standIn.System; }
        }

        protected TReader Pull(bool testMode, params string[] options)
        {
            return Pull(System, testMode, options);
        }

        protected static TReader Pull(SystemConnectorDTO system, bool testMode, params string[] options)
        {
            // The failure tests expect their exceptions from this construction and Initialise,
            // before any MoveNext is called.
            TReader reader = new TReader();
            reader.Initialise(StandIn.Transform("Order", options), testMode, system);
            return reader;
        }

        private static string[] Values(IReader reader, params string[] fieldIds)
        {
            // GetValues takes its array by ref, so the params array is passed through the
            // parameter variable. The tests expect one value back per requested field, in the
            // order asked.
            return reader.GetValues(ref fieldIds);
        }

        private static List<string> Ids(IReader reader)
        {
            List<string> ids = new List<string>();
            // Reads from wherever the cursor already is and drains the current level, so after
            // order 1 has been read it returns only the later IDs.
            while (reader.MoveNext())
                ids.Add(Values(reader, "ID")[0]);
            return ids;
        }

        [Fact]
        public void PullReadsEveryPageOfOrdersWithTheirChildRecords()
        {
            TReader reader = Pull(false);

            // RecordCount covers all 40 orders across the three pages, not just the first page of
            // 16.
            Assert.Equal(40, reader.RecordCount);
            Assert.True(reader.MoveNext());
            // These values come from StandIn's generated orders: TotalPrice is 10.5 × 1 and
            // SiteOrderID is "S" + 1.
            Assert.Equal(new[] { "1", "S1", "10.5", "Unshipped" }, Values(reader, "ID", "SiteOrderID", "TotalPrice", "ShippingStatus"));

            // MoveChild enters a child collection of the current record, MoveNext steps through it
            // and MoveParent returns to the record it came from. Each child level must be left
            // before a sibling collection is entered.
            Assert.True(reader.MoveChild("OrderItem"));
            Assert.True(reader.MoveNext());
            Assert.Equal(new[] { "10", "SKU1", "2" }, Values(reader, "ID", "Sku", "Quantity"));
            Assert.True(reader.MoveChild("OrderItemPromotion"));
            Assert.True(reader.MoveNext());
            Assert.Equal(new[] { "XMAS", "1.5" }, Values(reader, "Code", "Amount"));
            // Each item has exactly one promotion, so a second MoveNext finds nothing.
            Assert.False(reader.MoveNext());
            reader.MoveParent();
            Assert.True(reader.MoveChild("OrderItemAdjustment"));
            Assert.True(reader.MoveNext());
            Assert.Equal(new[] { "CouldNotShip", "Cancellation" }, Values(reader, "Reason", "Type"));
            reader.MoveParent();
            // Order 1 has a single item, so the item level is exhausted here.
            Assert.False(reader.MoveNext());
            reader.MoveParent();

            Assert.True(reader.MoveChild("Fulfillment"));
            Assert.True(reader.MoveNext());
            Assert.Equal(new[] { "1000", "T1", "Ship" }, Values(reader, "ID", "TrackingNumber", "Type"));
            Assert.True(reader.MoveChild("FulfillmentItem"));
            // At a child level RecordCount covers only that fulfillment's items.
            Assert.Equal(1, reader.RecordCount);
            Assert.True(reader.MoveNext());
            Assert.Equal(new[] { "10", "2" }, Values(reader, "OrderItemID", "Quantity"));
            reader.MoveParent();
            reader.MoveParent();

            Assert.True(reader.MoveChild("OrderAdjustment"));
            Assert.True(reader.MoveNext());
            Assert.Equal(new[] { "BuyerCanceled", "Refund", "late" }, Values(reader, "Reason", "Type", "Comment"));
            reader.MoveParent();

            // After returning from the children, the top-level cursor still sits on order 1, so
            // the remaining reads yield 2 through 40, which is Range(2, 39).
            Assert.Equal(Enumerable.Range(2, 39).Select(i => i.ToString()), Ids(reader));
        }

        [Fact]
        public void OrderIdAndOrderEndpointOptionsChooseTheOrders()
        {
            Assert.Equal(new[] { "4" }, Ids(Pull(false, "OptionOrderId=4")));
            Assert.DoesNotContain(Ids(Pull(false, "OptionOrderEndpoint=Orders?exported=false")), id => int.Parse(id) % 3 == 0);

            // An endpoint that does not begin with "Orders" is refused with this exact message.
            Exception ex = Assert.ThrowsAny<Exception>(() => Pull(false, "OptionOrderEndpoint=Products"));
            Assert.Equal("Orders endpoint must begin with \"Orders\".", ex.Message);
        }

        [Fact]
        public void AnUnknownOrderIdOrAFailingOrdersEndpointRaisesTheServiceError()
        {
            // Only orders 1 to 40 exist, so 99 fails both as an ID option and as an "Orders(99)"
            // endpoint, and the service's message must reach the caller.
            Assert.Contains("Order 99 does not exist.", Assert.ThrowsAny<Exception>(() => Pull(false, "OptionOrderId=99")).Message);
            Assert.Contains("Order 99 does not exist.", Assert.ThrowsAny<Exception>(() => Pull(false, "OptionOrderEndpoint=Orders(99)")).Message);
        }

        [Fact]
        public void RecordLimitAndTestModeCapTheOrders()
        {
            // The limit keeps the first three orders, in order.
            Assert.Equal(new[] { "1", "2", "3" }, Ids(Pull(false, "OptionRecordLimit=3")));
            // Test mode alone yields 32 of the 40 orders, exactly two pages of 16. Adding an
            // explicit limit of 5 gives 5.
            Assert.Equal(32, Pull(true).RecordCount);
            Assert.Equal(5, Pull(true, "OptionRecordLimit=5").RecordCount);
        }

        [Fact]
        public void BlankUserIdFails()
        {
            // This is a fresh copy, so blanking its UserId touches no other pull.
            SystemConnectorDTO system = System;
            system.UserId = "";

            // ThrowsAny also accepts subclasses of ArgumentException.
            Exception ex = Assert.ThrowsAny<ArgumentException>(() => Pull(system, false));
            Assert.Contains("Username cannot be blank.", ex.Message);
        }

        [Fact]
        public void TraceWritesLinesWhenTheSettingIsOn()
        {
            // The test run sets CHANNELADVISORDEBUG=true (tests.runsettings); the plug-ins read it once.
            Assert.Equal("true", Environment.GetEnvironmentVariable("CHANNELADVISORDEBUG"));
            // The log may already hold lines from earlier tests, so only the lines past this count
            // are searched.
            int before = File.Exists("ChannelAdvisorLog.txt") ? File.ReadAllLines("ChannelAdvisorLog.txt").Length : 0;

            Pull(false, "OptionOrderId=7");

            // Pulling order 7 must append at least one line containing "Orders(7)".
            Assert.Contains(File.ReadLines("ChannelAdvisorLog.txt").Skip(before), line => line.Contains("Orders(7)"));
        }
    }

    /// <summary>
    /// Runs every inherited fact against the first reader implementation, with nothing added.
    /// </summary>
    public class ChannelAdvisorPullDataInteropTests : PullDataInteropTests<ObviNo.Connectors.ChannelAdvisor.PullDataInterop>
    {
    }

    /// <summary>
    /// Runs the same facts against the second reader implementation, plus one about its access
    /// token.
    /// </summary>
    public class ChannelAdvisor45PullDataInteropTests : PullDataInteropTests<ObviNo.Connectors45.ChannelAdvisor.PullDataInterop>
    {
        [Fact]
        public void AWrongSharedSecretFailsOnTheAccessToken()
        {
            SystemConnectorDTO system = System;
            system.Password = "wrong";

            Exception ex = Assert.ThrowsAny<Exception>(() => Pull(system, false));
            // The message must begin with this prefix and carry the service's invalid_grant code.
            Assert.StartsWith("Error when attempting to get new AccessToken from ChannelAdvisor: [", ex.Message);
            Assert.Contains("Code: invalid_grant.", ex.Message);
        }
    }
}
