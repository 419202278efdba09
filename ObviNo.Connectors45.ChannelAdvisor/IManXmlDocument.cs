/*
 * Builds XML documents made of Records, Record and Field elements, carrying optional name,
 * parentId, type and value attributes. The New methods only create elements; callers must append
 * them into the tree themselves. AppendFieldValueChildren reads each named property of an object
 * through Helper.GetValue and adds one Field per name under the given parent.
 */
using System.Collections.Generic;
using System.Xml;

namespace ObviNo.Connectors45.ChannelAdvisor
{
    public class IManXmlDocument : XmlDocument
    {
        public IManXmlDocument()
            : base()
        {
            // The declaration is added in the constructor so it is always the first node, ahead of
            // any root the caller appends.
            XmlDeclaration declaration = base.CreateXmlDeclaration("1.0", "utf-8", null);

            AppendChild(declaration);
        }
        public System.Xml.XmlElement NewElement(string nodeName,
            string nameAttribute = "", string parentId = "", string typeAttribute = "",
            object valueAttribute = null)
        {
            System.Xml.XmlElement element = base.CreateElement(nodeName);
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
            // The value attribute is left off when the value is null or prints as an empty string.
            if ((valueAttribute != null) && !(string.IsNullOrEmpty(valueAttribute.ToString())))
            {
                element.SetAttribute("value", valueAttribute.ToString());
            }

            return element;
        }
        public System.Xml.XmlElement NewFieldValueElement(string name, object value)
        {
            System.Xml.XmlElement element = this.NewElement("Field", name, string.Empty, string.Empty, value);
            // Unlike NewElement, a Field always gets a value attribute, which is empty when the
            // value is null or prints as empty.
            if (value == null || string.IsNullOrEmpty(value.ToString()))
            {
                element.SetAttribute("value", string.Empty);
            }
            return element;
        }
        public System.Xml.XmlElement NewRecordsElement(string name)
        {
            return NewElement("Records", name);
        }
        public System.Xml.XmlElement NewRecordElement()
        {
            return NewElement("Record");
        }
        public void AppendFieldValueChildren(System.Xml.XmlElement parent, object obj, IList<string> fields)
        {
            foreach (string field in fields)
            {
                // A field name that obj lacks still produces a Field, with an empty value.
                parent.AppendChild(NewFieldValueElement(field, Helper.GetValue(obj, field)));
            }
        }
    }
}
