/*
 * Reads pulled orders for the platform by loading them as one XML document and walking it with a
 * stack of positions. Initialise parses the reader options, fetches the document through Client
 * and pushes the root Records element. MoveChild pushes a named child Records set, MoveNext
 * advances within the set on top, GetValues reads Field values of the current Record, and
 * MoveParent pops. A new position starts before the first record, so MoveNext must run before
 * GetValues.
 */
using System.Collections.Generic;
using System.Xml;
using Realisable.Data.Transform;
using Realisable.JobDefinition;
using Realisable.Resources;
using Realisable.Utils.DTO;

namespace ObviNo.Connectors.ChannelAdvisor
{
  public class PullDataInterop : IReader
  {

    #region Private Properties and Variables

    private string _systemId;
    private bool _testMode;
    private Client _client;
    private readonly XmlDocument _data = new XmlDocument();
    /// <summary>
    /// The top entry is the record set being read; the bottom entry is the document root.
    /// </summary>
    private readonly Stack<ReaderPositionState> _readerState = new Stack<ReaderPositionState>();
    
    private ReaderOptions _readerOptions;

    #endregion

    #region IReader Members

    public void Initialise(TransformDefinition transformDef, bool testMode, SystemConnectorDTO system)
    {
      var importId = transformDef.Options.GetProperty(GlobalResources.SYS_CONNECT_TRAN_TYPE_OPT);
      _systemId = system.SystemId;
      _testMode = testMode;

      _client = new Client(system);

      // Options must be parsed before the document is opened, because OpenDataDocument reads them.
      GetReaderOptions(transformDef);

      OpenDataDocument(importId);
    }

    public string[] GetValues(ref string[] fieldIds)
    {
      // CurrentNode is set only by MoveNext, so a set must be advanced before its fields are read.
      XmlNode currentNode = _readerState.Peek().CurrentNode;
      string[] returnValues = new string[fieldIds.Length];

      for (int i = 0; i < fieldIds.Length; i++)
      {
        string currentFieldId = fieldIds[i];
        XmlNode fieldNode = currentNode.SelectSingleNode("Field[@name='" + currentFieldId + "']");
        // An id that has no Field in the record leaves null in its slot instead of failing.
        if (fieldNode != null)
        { 
          returnValues[i] = fieldNode.Attributes["value"].Value;
        }
      }
      return returnValues;
    }

    public bool MoveChild(string recordId)
    {
      //Get the child record set with the given recordId.
      XmlNode childNode = _readerState.Peek().CurrentNode.SelectSingleNode("Records[@name='" + recordId + "']");

      //Push new child onto the state manager.
      PushReaderState(childNode);

      // A missing child set still pushes an empty state, so the caller gets false but must still
      // call MoveParent to keep the stack balanced.
      return childNode != null;
    }

    public bool MoveNext()
    {
      //Get the current state of play and try to advance to next record.
      ReaderPositionState state = _readerState.Peek();

      // The position starts at -1: with 3 records, successive calls move to 0, 1 and 2, and the
      // fourth call returns false. A placeholder state has no node list and no records.
      if (state.CurrentNodes != null && state.CurrentNodes.Count > (state.CurrentPosition + 1))
      {
        state.CurrentNode = state.CurrentNodes[++state.CurrentPosition];
        return true;
      }
      return false;
    }

    public bool MoveParent()
    {
      // The pop is not guarded against the root, so unbalanced calls can empty the stack and make
      // later Peek calls throw.
      if (_readerState.Count > 0)
      {
        _readerState.Pop();
        return true;
      }
      return false;
    }

    public int RecordCount
    {
      get 
      {
        ReaderPositionState state = _readerState.Peek();
        // Guards the state pushed for a missing child set, whose node list is never assigned.
        if(state.CurrentNodes != null)
        {
          return state.CurrentNodes.Count;
        }
        return 0;
      }
    }

    public string Source
    {
      get { return string.Empty; }
    }

    #endregion

    #region Private Methods

    //load a read state object with the passed node.
    private void PushReaderState(XmlNode node)
    {
      if (node == null)
      {
        // A placeholder state keeps push and pop calls paired when the child set is absent.
        _readerState.Push(new ReaderPositionState());
      }
      else
      {
        // Position -1 means the state sits before the first Record.
        ReaderPositionState state = new ReaderPositionState()
        {
          CurrentId = node.Attributes["name"].Value,
          CurrentNodes = node.SelectNodes("Record"),
          CurrentPosition = -1
        };
        _readerState.Push(state);
      }
    }

    //Retrive the relevant data document.
    private void OpenDataDocument(string importId)
    {
      string result = string.Empty;

      // Only the Order import fetches data; for any other id the result stays empty.
      if(importId == "Order")
      {
        // Restrict Data For Test
        if (_testMode && (_readerOptions.RecordLimit == null || _readerOptions.RecordLimit > 32))
        {
          _readerOptions.RecordLimit = 32;
        }

        result = _client.XmlDocumentOrders(_readerOptions);
      }

      //Load the document and add the root node to the state stack.
      if (!string.IsNullOrEmpty(result))
        _data.LoadXml(result);
      // The root must be a Records element; if it is absent, a placeholder state is pushed and no
      // records are read.
      PushReaderState(_data.SelectSingleNode("/Records"));
    }

    private void GetReaderOptions(TransformDefinition transformDef)
    {
      _readerOptions = new ReaderOptions();

      var optOrderEndpoint = GetReaderOptionValue(transformDef, "OptionOrderEndpoint");
      // Empty input leaves OrderEndpoint null.
      if (!string.IsNullOrEmpty(optOrderEndpoint))
      {
        _readerOptions.OrderEndpoint = optOrderEndpoint;
      }

      string optOrderId = GetReaderOptionValue(transformDef, "OptionOrderId");
      int intOrderId;
      // Text that does not parse, such as "abc", is ignored and leaves OrderId null.
      if (!string.IsNullOrEmpty(optOrderId) && int.TryParse(optOrderId, out intOrderId))
      {
        _readerOptions.OrderId = intOrderId;
      }

      var optRecordLimit = GetReaderOptionValue(transformDef, "OptionRecordLimit");
      int intRecordLimit;
      // The limit follows the same rule; a zero or negative number is kept as given.
      if (!string.IsNullOrEmpty(optRecordLimit) && int.TryParse(optRecordLimit, out intRecordLimit))
      {
        _readerOptions.RecordLimit = intRecordLimit;
      }
    }

    private string GetReaderOptionValue(TransformDefinition transformDef, string property)
    {
      return transformDef.Options.GetProperty(property);
    }

    #endregion
  }
}
