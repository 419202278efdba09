/*
 * Runs one set of xUnit facts against each plug-in build's pull and push meta extenders. The
 * abstract generic class holds the facts, and each subclass binds it to one pair of extender
 * types, so xUnit runs every inherited fact once per pair. The facts check the display name, the
 * icon size, the reader options, the permitted imports and the record and field meta data that the
 * host reads. They set ConnectorSettings before they read PermittedImports or ImportType, because
 * the outcome depends on it.
 */
using System;
using System.Drawing;
using System.Linq;
using Realisable.Connectors;
using Realisable.Utils.DTO;
using Xunit;

namespace ChannelAdvisor.Tests
{
    /// <summary>Describes a plug-in's pull and push connectors through the host's interfaces.</summary>
    public abstract class MetaExtenderTests<TPullMeta, TPushMeta>
        where TPullMeta : ICustomMetaExtender, ICustomReader, new()
        where TPushMeta : ICustomMetaExtender, new()
    {
        /// <summary>
        /// One settings object is shared by every fact that needs one. Only SystemId is set, so the
        /// extenders must answer with no user, password or company given.
        /// </summary>
        private static readonly SystemConnectorDTO System = new SystemConnectorDTO { SystemId = "CA" };

        [Fact]
        public void PullMetaExtenderNamesItselfShowsItsIconAndOffersThreeReaderOptions()
        {
            TPullMeta extender = new TPullMeta();

            Assert.Equal("Channel Advisor", extender.PrettifiedConnectorName("en"));
            // The using block disposes the Bitmap, so the getter must hand back an image this test
            // may release. The icon must be 16 pixels wide.
            using (Bitmap icon = extender.ConnectorBitmap)
                Assert.Equal(16, icon.Width);
            Assert.Equal(new[] { "OptionOrderEndpoint", "OptionOrderId", "OptionRecordLimit" },
                extender.GetReaderOptions("en").Select(o => o.Id));
        }

        [Fact]
        public void PermittedImportsThrowUntilConnectorSettingsAreSet()
        {
            TPullMeta extender = new TPullMeta();

            // The lambda reads the property, so the getter itself must throw
            // InvalidOperationException while ConnectorSettings is still null.
            Assert.Throws<InvalidOperationException>(() => extender.PermittedImports);
            extender.ConnectorSettings = System;
            // Once settings are set, exactly one import is permitted, and its Id is "Order".
            Assert.Equal("Order", Assert.Single(extender.PermittedImports).Id);
        }

        [Fact]
        public void ImportTypeFillsEmptyFieldDescriptionsOncePerRecord()
        {
            TPullMeta extender = new TPullMeta { ConnectorSettings = System };

            // ImportType is set twice on purpose. After the repeat, each description must still be
            // exactly what one fill gives, so a second set must not add to or change text already
            // filled.
            extender.ImportType = "Order";
            extender.ImportType = "Order";

            var records = extender.MetaDataDocument["Order"];
            // Records come depth first, parents before their children: Order, then OrderItem with
            // its two child records, then Fulfillment with FulfillmentItem, then OrderAdjustment
            // last.
            Assert.Equal(new[] { "Order", "OrderItem", "OrderItemPromotion", "OrderItemAdjustment", "Fulfillment", "FulfillmentItem", "OrderAdjustment" },
                records.Select(r => r.Id));
            // A worked case of a filled description: the OrderItemID field of FulfillmentItem must
            // read "Order Item ID".
            Assert.Equal("Order Item ID", records.Single(r => r.Id == "FulfillmentItem").Fields.Single(f => f.Id == "OrderItemID").Description);
            // Every field of every Order record must end with a description, not just the one
            // checked above.
            Assert.DoesNotContain(records.SelectMany(r => r.Fields), f => string.IsNullOrEmpty(f.Description));
        }

        [Fact]
        public void PushMetaExtenderOffersOrderAndShipmentWithTheirFields()
        {
            TPushMeta extender = new TPushMeta { ConnectorSettings = System };

            Assert.Equal("Channel Advisor", extender.PrettifiedConnectorName("en"));
            // Here the icon's height is checked, where the pull fact checks its width; both must
            // be 16.
            using (Bitmap icon = extender.ConnectorBitmap)
                Assert.Equal(16, icon.Height);
            Assert.Equal(new[] { "Order", "Shipment" }, extender.PermittedImports.Select(i => i.Id));
            // The push Order import has a single record, and its fields must be exactly these
            // seven ids, in this order.
            Assert.Equal(new[] { "ID", "MarkOrderExported", "MarkOrderNotExported", "MarkOrderShipped", "PrivateNotes", "PublicNotes", "SpecialInstructions" },
                Assert.Single(extender.MetaDataDocument["Order"]).Fields.Select(f => f.Id));
            // The Shipment import also has a single record; only the presence of TrackingNumber
            // among its fields is required.
            Assert.Contains(Assert.Single(extender.MetaDataDocument["Shipment"]).Fields, f => f.Id == "TrackingNumber");
        }
    }

    /// <summary>
    /// Binds the shared facts to the ObviNo.Connectors extenders. It adds one fact for
    /// PullDataExtender, which must offer OptionOrderEndpoint and OptionOrderId but not
    /// OptionRecordLimit.
    /// </summary>
    public class ChannelAdvisorMetaExtenderTests
        : MetaExtenderTests<ObviNo.Connectors.ChannelAdvisor.PullMetaExtender, ObviNo.Connectors.ChannelAdvisor.PushMetaExtender>
    {
        [Fact]
        public void PullDataExtenderNamesItselfAndOffersTwoReaderOptions()
        {
            var extender = new ObviNo.Connectors.ChannelAdvisor.PullDataExtender();

            Assert.Equal("Channel Advisor Reader", extender.PrettifiedConnectorName("en"));
            Assert.Equal(new[] { "OptionOrderEndpoint", "OptionOrderId" }, extender.GetReaderOptions("en").Select(o => o.Id));
        }
    }

    /// <summary>
    /// Runs only the inherited facts, this time against the ObviNo.Connectors45 extenders.
    /// </summary>
    public class ChannelAdvisor45MetaExtenderTests
        : MetaExtenderTests<ObviNo.Connectors45.ChannelAdvisor.PullMetaExtender, ObviNo.Connectors45.ChannelAdvisor.PushMetaExtender>
    {
    }
}
