/*
 * Names the two import kinds, orders and shipments, numbered from one.
 */
namespace ObviNo.Connectors.ChannelAdvisor
{
    public enum ImportTypeEnum
    {
        Order           = 1,
        Shipment        = 2
    }
}
