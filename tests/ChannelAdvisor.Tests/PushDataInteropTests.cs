using System;
using System.Linq;
using Newtonsoft.Json.Linq;
using Realisable.Data.Services;
using Realisable.Data.Transform;
using Xunit;

namespace ChannelAdvisor.Tests
{
    /// <summary>Pushes order updates and shipments to the API stand-in through a plug-in's writer, as the host does.</summary>
    public abstract class PushDataInteropTests<TWriter> : IDisposable where TWriter : ITransformProcess, new()
    {
        /// <summary>
        /// Four orders in pages of 10. xUnit makes a new instance per test, so each test starts
        /// from untouched orders.
        /// </summary>
        private readonly StandIn _standIn = new StandIn(4, 10);
        /// <summary>
        /// One trail per test. Lines read "Action | T1 | Type", with a message appended for errors;
        /// T1 is the TransformId set by StandIn.Transform.
        /// </summary>
        private readonly TransformAuditController _audit = new TransformAuditController();

        public void Dispose()
        {
            _standIn.Dispose();
        }

        private void Push(string importType, eTransformErrorAction errorAction, params Transaction[] transactions)
        {
            TWriter writer = new TWriter();
            writer.Initialise(StandIn.Transform(importType), new TransactionIterator(transactions), false, errorAction,
                eERPUpdateOperation.Update, _standIn.System, _audit);
            // Runs every transaction through the writer. Under Abort, a failing record surfaces as
            // an exception from here.
            writer.Process();
        }

        private static Transaction Record(string transactionId, params string[] fields)
        {
            // The first argument names the record's type, which the writer compares with the
            // import type.
            return new Transaction(transactionId, StandIn.Fields(fields));
        }

        private JObject Order(int id)
        {
            return _standIn.Api.Order(id);
        }

        [Fact]
        public void PushOrderUpdatesFieldsAndMarksTheOrder()
        {
            Push("Order", eTransformErrorAction.Abort,
                Record("Order", "ID=1", "PrivateNotes=Packed", "PublicNotes=", "MarkOrderExported=true", "MarkOrderShipped=true"),
                Record("Order", "ID=3", "MarkOrderNotExported=true", "MarkOrderShipped=false"));

            Assert.Equal("Packed", (string)Order(1)["PrivateNotes"]);
            // Order 1 starts without a PublicNotes property, and the blank field leaves it absent.
            Assert.Null(Order(1)["PublicNotes"]);
            Assert.True((bool)Order(1)["IsExported"]);
            Assert.Equal("Shipped", (string)Order(1)["ShippingStatus"]);
            // Order 3 starts exported, being a multiple of 3, and MarkOrderNotExported clears
            // that. MarkOrderShipped=false leaves it Unshipped.
            Assert.False((bool)Order(3)["IsExported"]);
            Assert.Equal("Unshipped", (string)Order(3)["ShippingStatus"]);
            // Each record audits Process and then Update, so two records give four lines.
            Assert.Equal(new[] { "Process | T1 | Order", "Update | T1 | Order", "Process | T1 | Order", "Update | T1 | Order" }, _audit.Lines);
        }

        [Fact]
        public void PushOrderWithoutIdIsLoggedAndSkippedUnderSkipAndThrowsUnderAbort()
        {
            Push("Order", eTransformErrorAction.Skip, Record("Order", "ID=", "PrivateNotes=Lost"), Record("Order", "ID=2", "PrivateNotes=Kept"));

            // Index 0 is the first record's Process entry, so its error sits at index 1. The
            // following record still updates order 2.
            Assert.Equal("Error | T1 | Order | Error whilst processing Order record.  The entry will be discarded. 'ID' field not set.", _audit.Lines[1]);
            Assert.Equal("Kept", (string)Order(2)["PrivateNotes"]);

            // Under Abort, the first record (which has no ID field at all) stops the run, so order
            // 4 is never touched.
            Assert.ThrowsAny<Exception>(() => Push("Order", eTransformErrorAction.Abort, Record("Order", "PrivateNotes=Lost"), Record("Order", "ID=4", "PrivateNotes=Never")));
            Assert.Null(Order(4)["PrivateNotes"]);
        }

        [Fact]
        public void PushToAnUnknownOrderIsLoggedAsAnError()
        {
            Push("Order", eTransformErrorAction.Skip, Record("Order", "ID=99", "PrivateNotes=Lost", "MarkOrderShipped=true"));
            Push("Shipment", eTransformErrorAction.Skip, Record("Shipment", "OrderID=99", "TrackingNumber=1Z0"));

            // Each push writes a Process line and an error line, so the two pushes make four, with
            // the errors at indices 1 and 3.
            Assert.Equal(4, _audit.Lines.Count);
            Assert.StartsWith("Error | T1 | Order | Error whilst processing Order record.  The entry will be discarded.", _audit.Lines[1]);
            Assert.StartsWith("Error | T1 | Shipment | Error whilst processing Shipment record.  The entry will be discarded.", _audit.Lines[3]);
            // Only orders 1 to 4 exist, so order 99 fails for an update and for a shipment alike.
            Assert.All(new[] { _audit.Lines[1], _audit.Lines[3] }, line => Assert.Contains("Order 99 does not exist.", line));
        }

        [Fact]
        public void RetryTriesAFailedRecordOnceMoreAndDoesNotAuditItAsSaved()
        {
            Push("Order", eTransformErrorAction.Retry, Record("Order", "ID=", "PrivateNotes=Lost"), Record("Order", "ID=2", "PrivateNotes=Kept"), Record("Order", "ID=99"));
            Push("Shipment", eTransformErrorAction.Retry, Record("Shipment", "OrderID=99", "TrackingNumber=1Z0"));

            // Each line is reduced to its action plus a marker. Every failing record gives
            // Process, a re-save error and a discard error, while order 2 gives Process and
            // Update. That makes 3 + 2 + 3 lines for the order push and 3 for the shipment, 11 in
            // all.
            Assert.Equal(new[] { "Process", "Error re-save", "Error discarded", "Process", "Update", "Process", "Error re-save", "Error discarded", "Process", "Error re-save", "Error discarded" },
                _audit.Lines.Select(line => line.Split('|')[0].Trim() + (line.Contains("re-save") ? " re-save" : line.Contains("discarded") ? " discarded" : "")));
            Assert.Equal("Kept", (string)Order(2)["PrivateNotes"]);
        }

        [Fact]
        public void PushFailsWhenTheFirstRecordIsOfAnotherType()
        {
            // A Shipment record under an Order import fails the whole run, even under Skip.
            Exception ex = Assert.ThrowsAny<Exception>(() => Push("Order", eTransformErrorAction.Skip, Record("Shipment", "OrderID=1")));
            Assert.StartsWith("Invalid Data Structure.", ex.Message);
        }

        [Fact]
        public void PushShipmentAddsAFulfillmentAndLogsANonNumericOrderId()
        {
            Push("Shipment", eTransformErrorAction.Skip,
                Record("Shipment", "OrderID=A12", "TrackingNumber=1Z0"),
                Record("Shipment", "OrderID=2", "TrackingNumber=1Z999", "ShippingCarrier=UPS", "ShippingClass=Ground", "DeliveryStatus=Complete"));

            // "A12" is not a number, so the first record is logged and skipped. The second
            // record's Process and Insert land at indices 2 and 3.
            Assert.StartsWith("Error | T1 | Shipment | Error whilst processing Shipment record.", _audit.Lines[1]);
            Assert.Equal("Insert | T1 | Shipment", _audit.Lines[3]);
            // Order 2 already has fulfillment "T2", so the pushed one is the last in the list.
            JToken fulfillment = Order(2)["Fulfillments"].Last;
            Assert.Equal(new[] { "1Z999", "UPS", "Ship", "2" }, new[] { "TrackingNumber", "ShippingCarrier", "Type", "OrderID" }.Select(f => (string)fulfillment[f]));
            // Order 2's only item has ID 20 (2 × 10), and the new fulfillment's single item points
            // at it.
            Assert.Equal(20, (int)fulfillment["Items"].Single()["OrderItemID"]);
            // After the push, order 2 reads Shipped rather than its starting Unshipped.
            Assert.Equal("Shipped", (string)Order(2)["ShippingStatus"]);
        }
    }

    /// <summary>
    /// Runs every inherited fact against the first writer implementation.
    /// </summary>
    public class ChannelAdvisorPushDataInteropTests : PushDataInteropTests<ObviNo.Connectors.ChannelAdvisor.PushDataInterop>
    {
    }

    /// <summary>
    /// Runs every inherited fact against the second writer implementation.
    /// </summary>
    public class ChannelAdvisor45PushDataInteropTests : PushDataInteropTests<ObviNo.Connectors45.ChannelAdvisor.PushDataInterop>
    {
    }
}
