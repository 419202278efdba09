// Stands in for the host platform: the names of its global options.
namespace Realisable.Resources
{
    public static class GlobalResources
    {
        /// <summary>The option that holds a transform's import type, such as "Order" or "Shipment".</summary>
        public const string SYS_CONNECT_TRAN_TYPE_OPT = "SysConnectTranType";
    }
}
