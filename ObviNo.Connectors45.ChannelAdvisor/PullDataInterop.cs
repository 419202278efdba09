using ObviNo.Connectors45.ChannelAdvisor;
using Realisable.Data.Transform;
using Realisable.JobDefinition;
using Realisable.Resources;
using Realisable.Utils.DTO;
using System;
using System.Collections.Generic;
using System.Xml;

namespace ObviNo.Connectors45.ChannelAdvisor
{
    /// <summary>
    /// Provides Pull (Export) functionality for pulling data from the Channel Advisor system.
    /// </summary>
    public class PullDataInterop : IReader
    {
        #region Member Fields

        /// <summary>
        /// The System Id
        /// </summary>
        private string _systemId;

        /// <summary>
        /// True if running in test mode.
        /// </summary>
        private bool _testMode;

        /// <summary>
        /// The client object.
        /// </summary>
        private Client _client;

        /// <summary>
        /// The Reader options.
        /// </summary>
        private ReaderOptions _readerOptions;

        /// <summary>
        /// Holds the Data Record that we have loaded.
        /// </summary>
        /// <remarks>Unlike other Connectors we need to get the whole Content of the Data Document into
        /// memory so that the MoveChild, MoveNext, GetValue methods can work.
        /// </remarks>
        private readonly XmlDocument _data = new XmlDocument();

        /// <summary>
        /// The current reader state
        /// </summary>
        /// <remarks>Used to track the MoveChild, MoveNext, GetValue calls.
        /// </remarks>
        private readonly Stack<ReaderPositionState> _readerState = new Stack<ReaderPositionState>();

        #endregion Member Fields

        #region Implementation of IReader

        /// <summary>
        /// Called by the Data Transform process to load the Connector Component.
        /// </summary>
        /// <param name="transformDef">The Transform Definition.</param>
        /// <param name="testMode">True is we are running in test mode, False for real.</param>
        /// <param name="system">The System Connector to communicate with.</param>
        public void Initialise(TransformDefinition transformDef, bool testMode, SystemConnectorDTO system)
        {
            // Capture the SystemType from the Transform Definition
            string importId = transformDef.Options.GetProperty(GlobalResources.SYS_CONNECT_TRAN_TYPE_OPT);

            // Save our arguments.
            _systemId = system.SystemId;
            // Test mode is read later by OpenDataDocument to cap the number of orders fetched.
            _testMode = testMode;

            _client = new Client(system);

            // Reader options must be loaded before the document is opened, because the order
            // request is built from them.
            GetReaderOptions(transformDef);

            // Create an XmlDocument to represent the requested Data.
            OpenDataDocument(importId);
        }

        /// <summary>
        /// Retrieve Values from the current location.
        /// </summary>
        /// <param name="fieldIds">A list of fields that we want to retrieve values from.</param>
        /// <returns>An array of string values.</returns>
        /// <remarks>
        /// Note: the method is polymorphic, with a ref/out version, so that
        /// the iManJob can easily call us from VBA.
        /// </remarks>
        public string[] GetValues(ref string[] fieldIds)
        {
            // Values are always read from the node on top of the state stack, so MoveChild or
            // MoveNext must have positioned it first.
            XmlNode currentNode = _readerState.Peek().CurrentNode;

            // Find appropriate attributes that contain the Values for the appropriate fileIds.
            string[] retArray = new string[fieldIds.Length];

            // The result array matches fieldIds by position; a field with no matching node leaves
            // a null at that index.
            int i = 0;
            foreach (string fieldId in fieldIds)
            {
                // The field id goes straight into the XPath literal, so an id containing a single
                // quote makes the expression invalid.
                XmlNode node = currentNode.SelectSingleNode("Field[@name='" + fieldId + "']");
                if (node != null)
                    retArray[i] = node.Attributes["value"].Value;

                i++;
            }

            return retArray;
        }

        /// <summary>
        /// Switch the Connector context to the child location.
        /// </summary>
        /// <param name="recordId">The Record Id to switch to.</param>
        /// <returns>boolean true if we successfully found that record.</returns>
        public bool MoveChild(string recordId)
        {
            // A child is looked up under the current node, which starts as null after a push until
            // MoveNext sets it.
            XmlNode currentNode = _readerState.Peek().CurrentNode;

            XmlNode node = currentNode.SelectSingleNode("Records[@name='" + recordId + "']");

            // A state is pushed even when no child record exists, so every MoveChild, successful
            // or not, needs a matching MoveParent.
            PushReaderState(node);

            return node != null;
        }

        /// <summary>
        /// Move Next record.
        /// </summary>
        /// <returns>boolean true if there are more records to process.</returns>
        public bool MoveNext()
        {
            // MoveNext works on the state pushed most recently, so it only steps through the
            // current level's records.
            ReaderPositionState positionState = _readerState.Peek();

            // CurrentPosition starts at -1, so the first call moves to index 0. For example, with
            // 3 records the calls return true, true, true and then false. An empty state has null
            // CurrentNodes, which throws here.
            if (positionState.CurrentNodes.Count > positionState.CurrentPosition + 1)
            {
                positionState.CurrentPosition++;

                positionState.CurrentNode = positionState.CurrentNodes[positionState.CurrentPosition];

                return true;
            }

            return false;
        }

        /// <summary>
        /// Move to the parent location.
        /// </summary>
        /// <returns>boolean true if move is successful.</returns>
        public bool MoveParent()
        {
            // The base state pushed when the document is opened can also be popped; after that,
            // Peek on the empty stack throws.
            if (_readerState.Count > 0)
            {
                _readerState.Pop();
                return true;
            }

            return false;
        }

        /// <summary>
        /// The current Record Count.
        /// </summary>
        public int RecordCount
        {
            get
            {
                // An empty state, pushed when a child record was missing, reports zero records
                // instead of failing.
                ReaderPositionState positionState = _readerState.Peek();
                if (positionState.CurrentNodes != null)
                    return positionState.CurrentNodes.Count;
                else
                    return 0;
            }
        }

        /// <summary>
        /// An empty source string is returned because the data comes from the service rather than
        /// from a file.
        /// </summary>
        public string Source
        {
            get { return string.Empty; }
        }

        #endregion Implementation of IReader

        #region Private Methods

        /// <summary>
        /// Changes the Reader context by adding new state, based on the XML argument.
        /// </summary>
        /// <param name="node">The Xml Node to base our state on.</param>
        private void PushReaderState(XmlNode node)
        {
            // Each pushed state starts before its first Record, so MoveNext must be called before
            // any values are read.
            if (node != null)
            {
                var state = new ReaderPositionState()
                {
                    CurrentId = node.Attributes["name"].Value,
                    CurrentNodes = node.SelectNodes("Record"),
                    CurrentPosition = -1
                };
                _readerState.Push(state);
            }
            else
            {
                // An empty placeholder keeps the push and pop counts balanced when the requested
                // node does not exist.
                _readerState.Push(new ReaderPositionState());
            }
        }

        /// <summary>
        /// Creates a new Xml Document based on the current System, Type and Last Update.
        /// </summary>
        /// <param name="importId">The selected TransformDef. Used to Target the ChannelAdvisor call.</param>
        private void OpenDataDocument(string importId)
        {
            // If the import type is not Order, the content stays empty and LoadXml throws.
            string content = string.Empty;

            switch (importId)
            {
                case ("Order"):
                    // Test mode and larger than limit.
                    if (_testMode)
                    {
                        // In test mode, no limit or any limit above 32 is forced down to 32. A
                        // lower limit, such as 10, is kept as it is.
                        if (_readerOptions.RecordLimit > 32 || !_readerOptions.RecordLimit.HasValue)
                        {
                            _readerOptions.RecordLimit = 32;
                        }
                    }

                    content = _client.XmlDocumentOrders(_readerOptions);
                    break;
                default:
                    break;
            }

            // Load the Xml
            _data.LoadXml(content);

            // The root Records element becomes the base level that MoveChild and MoveNext work
            // from.
            PushReaderState(_data.SelectSingleNode("/Records"));
        }

        private void GetReaderOptions(TransformDefinition transformDef)
        {
            _readerOptions = new ReaderOptions();

            // Options that are empty or missing leave the ReaderOptions defaults in place.
            string optionOrderEndpoint = GetReaderOptionValue(transformDef, "OptionOrderEndpoint");
            if (!string.IsNullOrEmpty(optionOrderEndpoint))
            {
                _readerOptions.OrderEndpoint = optionOrderEndpoint;
            }

            string optionOrderId = GetReaderOptionValue(transformDef, "OptionOrderId");
            if (!string.IsNullOrEmpty(optionOrderId))
            {
                int idValue;
                // An order id that is not a number is ignored, not reported.
                if (int.TryParse(optionOrderId, out idValue))
                {
                    _readerOptions.OrderId = idValue;
                }
            }

            string optionRecordLimit = GetReaderOptionValue(transformDef, "OptionRecordLimit");
            if (!string.IsNullOrEmpty(optionRecordLimit))
            {
                int recordLimitValue;
                if (int.TryParse(optionRecordLimit, out recordLimitValue))
                {
                    // A record limit that is not a number is ignored, so in test mode the limit
                    // falls back to 32.
                    _readerOptions.RecordLimit = recordLimitValue;
                }
            }
        }

        private static string GetReaderOptionValue(TransformDefinition transformDef, string property)
        {
            return transformDef.Options.GetProperty(property);
        }

        #endregion Private Methods
    }
}
