/*
 * Holds one level of PullDataInterop's reader stack, pushed by MoveChild and popped by MoveParent.
 */
using System.Xml;
namespace ObviNo.Connectors45.ChannelAdvisor
{
    internal class ReaderPositionState
    {
        #region Proprerties

        /// <summary>
        /// Null when the requested Records element was absent; RecordCount then reports 0.
        /// </summary>
        public XmlNodeList CurrentNodes { get; set; }

        public XmlNode CurrentNode { get; set; }

        public string CurrentId { get; set; }

        /// <summary>
        /// Set to -1 on push, so the first MoveNext selects index 0.
        /// </summary>
        public int CurrentPosition { get; set; }
        #endregion
    }
}
