/*
 * Holds the reader options plus reflection and JSON helpers that turn objects and platform
 * transactions into field lists, values, display labels and JSON. GetProperties gives the sorted
 * property names that drive both GetValue lookups and BuildDictionary's field list. BuildJson can
 * then serialize such a dictionary, or any object, with default Newtonsoft settings.
 */
using Realisable.Connectors;
using Realisable.Data.Services;
using Realisable.Data.Transform;
using Realisable.Utils;
using Realisable.Resources;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Newtonsoft.Json;
using Realisable.JobDefinition;
using RestSharp;
using System.Xml.Serialization;
using System.Xml.Linq;
using RestSharp.Authenticators;

namespace ObviNo.Connectors45.ChannelAdvisor
{
    public class ReaderOptions
    {
        public string OrderEndpoint { get; set; }
        public int? OrderId { get; set; }
        public int? RecordLimit { get; set; }
    }

    /// <summary>
    /// Same shape as ShipOrderRequestItem, but the IDs are held as strings.
    /// </summary>
    public class ShipmentItem
    {
        public string OrderItemID { get; set; }
        public string ProductID { get; set; }
        public string Sku { get; set; }
        public int Quantity { get; set; }
    }

    public static class Helper
    {
        public static List<string> GetProperties<T>()
        {
            // Sorting by name keeps the field order stable; only public properties are returned.
            return (from p in typeof(T).GetProperties().OrderBy(p => p.Name) select p.Name).ToList();
        }

        public static object GetValue(object obj, string attribute)
        {
            Object value = null;
            // Info is null when obj has no public property of that name, so an unknown field
            // yields null rather than an error; a null obj throws here.
            System.Reflection.PropertyInfo info = obj.GetType().GetProperty(attribute);
            if (info != null)
            {
                object inputValue = info.GetValue(obj, null);
                if (inputValue != null)
                {
                    // The type is matched by name, so a string array becomes one bracketed string,
                    // e.g. {"a","b"} gives "[a, b]"; other types pass through unchanged.
                    if (info.PropertyType.Name == "String[]")
                    {
                        String[] values = (String[])inputValue;
                        if (values != null)
                        {
                            value = "[" + string.Join(", ", values) + "]";
                        }
                    }
                    else if (info.PropertyType.Name == "String")
                    {
                        value = inputValue;
                    }
                    else
                    {
                        value = inputValue;
                    }
                }

            }
            return value;
        }

        public static string Wordify(string text)
        {
            StringBuilder buffer = new StringBuilder();
            char last = '\0';
            foreach (char c in text)
            {
                // A space goes only between a lowercase letter and a following uppercase one, so
                // "OrderItemID" becomes "Order Item ID" and runs of capitals stay together.
                if (Char.IsLower(last) && Char.IsUpper(c))
                {
                    buffer.Append(' ');
                }
                buffer.Append(c);
                last = c;
            }
            return buffer.ToString();
        }

        public static string BuildJson(object obj)
        {
            // Default settings write null members and no indentation.
            JsonSerializerSettings settings = new JsonSerializerSettings();
            return JsonConvert.SerializeObject(obj, settings);
        }

        public static Dictionary<string, object> BuildDictionary<T>(Transaction transaction)
        {
            // Field names come from T's sorted public property names.
            return BuildDictionary(transaction, GetProperties<T>());
        }
        public static Dictionary<string, object> BuildDictionary(Transaction transaction, IList<string> fields)
        {
            Dictionary<string, object> json = new Dictionary<string, object>();

            foreach (string field in fields)
            {
                // Fields missing from the transaction, or present but not set, are left out, so
                // the dictionary holds only set values; a duplicate name in fields would make Add
                // throw.
                if (transaction.HasField(field))
                {
                    if (transaction.IsFieldSet(field))
                    {
                        json.Add(field, transaction.GetValue(field));
                    }
                }
            }
            return json;
        }
    }
}
