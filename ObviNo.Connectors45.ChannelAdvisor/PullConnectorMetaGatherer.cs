using Realisable.Connectors;
using Realisable.Utils;

namespace ObviNo.Connectors45.ChannelAdvisor
{
    /// <summary>
    /// Loads the pull connector's meta data document from the assembly's embedded resource.
    /// </summary>
    internal static class PullConnectorMetaGatherer
    {
        public static MetaDataDocument RetrieveMetaDocument()
        {
            return new MetaDataDocument(ResourceHelper.GetEmbeddedResource(Constants.PULL_META_DOCUMENT, typeof(PullConnectorMetaGatherer).Assembly));
        }
    }
}
