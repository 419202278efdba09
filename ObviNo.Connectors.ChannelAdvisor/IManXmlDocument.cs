/*
 * Builds the Records/Record/Field XML shape that the pull reader walks: a Records element carries
 * a name attribute and contains Record elements, and each Record holds Field elements whose name
 * and value attributes carry the data. The constructor writes the UTF-8 declaration first, so
 * every element is appended after it.
 */
using System.Collections.Generic;
using System.Xml;

namespace ObviNo.Connectors.ChannelAdvisor
{
  public class IManXmlDocument : XmlDocument
  {
    public IManXmlDocument()
    {
      XmlDeclaration xmldecl = this.CreateXmlDeclaration("1.0", "utf-8", null);
      this.AppendChild(xmldecl);
    }

    public XmlElement NewElement(
      string nodeName,
      string nameAttribute = "",
      string parentId = "",
      string typeAttribute = "",
      object valueAttribute = null)
    {
      XmlElement element = this.CreateElement(nodeName);
      if (!string.IsNullOrEmpty(nameAttribute))
      {
        element.SetAttribute("name", nameAttribute);
      }
      if (!string.IsNullOrEmpty(parentId))
      {
        element.SetAttribute("parentId", parentId);
      }
      if (!string.IsNullOrEmpty(typeAttribute))
      {
        element.SetAttribute("type", typeAttribute);
      }
      // The value attribute is left off when the value is null or its text is empty.
      if ((valueAttribute != null) && (!string.IsNullOrEmpty(valueAttribute.ToString())))
      {
        element.SetAttribute("value", valueAttribute.ToString());
      }
      return element;
    }

    public XmlElement NewFieldValueElement(string name, object value)
    {
      XmlElement element = this.NewElement("Field", name, null, null, value);

      // Field elements always get a value attribute, even an empty one, because the reader reads
      // that attribute without checking that it exists.
      if ((value == null) || (string.IsNullOrEmpty(value.ToString())))
      {
        element.SetAttribute("value", string.Empty);
      }
      return element;
    }

    public XmlElement NewRecordsElement(string name)
    {
      return this.NewElement("Records", name);
    }

    public XmlElement NewRecordElement()
    {
      return this.NewElement("Record");
    }

    public void AppendFieldValueChildren(
      XmlElement parent,
      object obj,
      IList<string> fields)
    {
      // One Field is added per listed name, in list order; a missing property gives a null value
      // and so an empty attribute.
      foreach (string fld in fields)
      {
        parent.AppendChild(NewFieldValueElement(fld, Helper.GetValue(obj, fld)));
      }
    }
  }
}
