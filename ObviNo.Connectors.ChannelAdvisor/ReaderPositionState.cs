/*
 * Holds a read position in XML: a node list, the current node, its id and an integer position.
 */
using System.Xml;

namespace ObviNo.Connectors.ChannelAdvisor
{
    class ReaderPositionState
    {
        public XmlNodeList CurrentNodes { get; set; }
        public XmlNode CurrentNode { get; set; }
        public string CurrentId { get; set; }
        public int CurrentPosition { get; set; }
    }
}
