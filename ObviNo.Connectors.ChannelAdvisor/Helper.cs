/*
 * Reflection and formatting helpers shared by the reader and writer sides. GetProperties lists a
 * type's public property names, and BuildDictionary uses that list to copy only the fields that a
 * transaction both has and has set, which is how a pushed record becomes a request payload.
 * GetValue reads a property by name for the XML builder, and Wordify turns identifiers into
 * readable captions.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text;
using Newtonsoft.Json;
using Realisable.Data.Transform;

namespace ObviNo.Connectors.ChannelAdvisor
{
  public static class Helper
  {
    public static List<string> GetProperties<T>()
    {
      // Names are sorted so callers get a stable field order whatever order reflection returns.
      return typeof(T)
                .GetProperties()
                .OrderBy(p => p.Name)
                .Select(p => p.Name)
                .ToList();
    }

    public static object GetValue(object obj, string attribute)
    {
      object value = null;

      PropertyInfo prop = obj.GetType().GetProperty(attribute);
      if (prop != null)
      {
        object propVal = prop.GetValue(obj, null);
        if (propVal != null)
        {
          // Types are compared by name, so a string array is flattened to text such as "[a, b]"
          // while every other type is returned unchanged.
          if (prop.PropertyType.Name == "String[]")
          {
            string[] list = (string[])propVal;
            if (list != null)
            {
              value = "[" + String.Join(", ", list) + "]";
            }
          }
          else if (prop.PropertyType.Name == "String")
          {
            value = propVal;
          }
          else
          {
            value = propVal;
          }
        }
      }

      // Null both when the property does not exist and when its value is null, so callers cannot
      // tell the two apart.
      return value;
    }

    public static string Wordify(string text)
    {
      StringBuilder sBuilder = new StringBuilder();
      char prevChar = '\0';
      foreach (char c in text)
      {
        // A space goes in only at a lower-to-upper boundary: "OrderItemID" becomes "Order Item
        // ID", because the "D" follows an uppercase "I"; the initial '\0' is not lowercase, so no
        // leading space is added.
        if (Char.IsLower(prevChar) && Char.IsUpper(c))
        {
          sBuilder.Append(' ');
        }
        sBuilder.Append(c);
        prevChar = c;
      }
      return sBuilder.ToString();
    }

    public static string BuildJson(object obj)
    {
      // Default settings, so null members are written and the output is not indented.
      JsonSerializerSettings settings = new JsonSerializerSettings();

      return JsonConvert.SerializeObject(obj, settings);
    }


    /// <summary>
    /// Build a Dictionary of the properties of a type
    /// whose fields are set in the given transaction.
    /// </summary>
    /// <typeparam name="T">Type containing required properties.</typeparam>
    /// <param name="transaction">The transaction to source the values from.</param>
    /// <returns>The Dictionary instance.</returns>
    public static Dictionary<string, object> BuildDictionary<T>(Transaction transaction)
    {
      return BuildDictionary(transaction, GetProperties<T>());
    }

    /// <summary>
    /// Build a Dictionary of the given fields
    /// whose values are set in the given transaction.
    /// </summary>
    /// <param name="transaction">The transaction instance.</param>
    /// <param name="fields">List of fields. If a field is not found or not set, it
    /// is not inserted into the dictionary.</param>
    /// <returns>The Dictionary instance.</returns>
    public static Dictionary<string, object> BuildDictionary(Transaction transaction, IList<string> fields)
    {
      Dictionary<string, object> dict = new Dictionary<string, object>();
      foreach (string field in fields)
      {
        // Fields the transaction lacks or leaves unset are skipped, so the dictionary holds only
        // supplied values; a name repeated in fields would make Add throw.
        if (transaction.HasField(field) && transaction.IsFieldSet(field))
        {
          dict.Add(field, transaction.GetValue(field));
        }
      }
      return dict;
    }
  }
}
