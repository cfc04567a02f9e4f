/*
 * Generic tree for XML configuration of unknown shape. A CustomConfigObject is one element: it has
 * named attributes, each held as an object whose Value is the attribute text, named child lists,
 * and its own text Value. It is built from XML or from Json.NET's XML-style JObject and written
 * back to both forms. A CustomConfigElementValue is the list of same-named siblings; it forwards
 * Attributes, Elements and Value to its first item, creating that item when the list is empty, so
 * a single child reads like an object. The shared base reads Value as bool, double or int, parsing
 * its invariant string form when the stored type differs.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Web.Mvc;
using RenmeVan.Binders;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace RenmeVan.Data
{
    public abstract class CustomConfigValue
    {
        public virtual SelfExpandingDictionary<String, CustomConfigObject> Attributes { get; set; }
        public virtual SelfExpandingDictionary<String, CustomConfigElementValue> Elements { get; set; }

        /// <summary>
        /// A stored bool is returned directly. Otherwise "true" and "false" parse
        /// case-insensitively, and any other non-empty string except "0" counts as true: "1" and
        /// "yes" give true, while "0", "" and null give false.
        /// </summary>
        public bool BooleanValue
        {
            get
            {
                if (Value is Boolean)
                {
                    return (Boolean)Value;
                }

                Boolean interpreted;
                if (Boolean.TryParse(StringValue, out interpreted))
                {
                    return interpreted;
                }
                else
                {
                    return !String.IsNullOrEmpty(StringValue) && StringValue != "0";
                }
            }
            // Each typed setter stores the boxed typed value, so later reads of that same type
            // take the direct path.
            set
            {
                Value = value;
            }
        }

        /// <summary>
        /// Parsing uses invariant culture without thousands separators and yields 0 on failure:
        /// "1.5" gives 1.5, but "1,5" gives 0.
        /// </summary>
        public double DoubleValue
        {
            get
            {
                if (Value is Double)
                {
                    return (Double)Value;
                }
                else
                {
                    Double interpreted;
                    Double.TryParse(StringValue, NumberStyles.Float, CultureInfo.InvariantCulture, out interpreted);
                    return interpreted;
                }
            }
            set
            {
                Value = value;
            }
        }

        /// <summary>
        /// A stored double is not an Int32, so it goes through its string form. 2.0 becomes "2" and
        /// reads as 2, while 2.5 becomes "2.5", which fails to parse and reads as 0.
        /// </summary>
        public int IntValue
        {
            get
            {
                if (Value is Int32)
                {
                    return (Int32)Value;
                }
                else
                {
                    Int32 interpreted;
                    Int32.TryParse(StringValue, NumberStyles.Integer, CultureInfo.InvariantCulture, out interpreted);

                    return interpreted;
                }
            }
            set
            {
                Value = value;
            }
        }

        /// <summary>
        /// Stricter than BooleanValue: "1" reads as true there but is not reported as a boolean
        /// here.
        /// </summary>
        public Boolean IsBoolean
        {
            get
            {
                if (Value is Boolean)
                    return true;

                Boolean result;
                return Boolean.TryParse(StringValue, out result);
            }
        }

        public bool IsDouble
        {
            get
            {
                if (Value is Double)
                    return true;

                Double result;
                return Double.TryParse(StringValue, NumberStyles.Float, CultureInfo.InvariantCulture, out result);
            }
        }

        public bool IsInt
        {
            get
            {
                if (Value is Int32)
                    return true;

                Int32 result;
                return Int32.TryParse(StringValue, NumberStyles.Integer, CultureInfo.InvariantCulture, out result);
            }
        }

        /// <summary>
        /// A null Value reads as an empty string, since Convert.ToString returns String.Empty for
        /// null.
        /// </summary>
        public String StringValue
        {
            get
            {
                return Convert.ToString(Value, CultureInfo.InvariantCulture);
            }
            set
            {
                Value = value;
            }
        }

        public virtual Object Value { get; set; }

        /// <summary>
        /// Keeps Value only if it is numeric and exactly equal to one of the allowed values.
        /// Otherwise, including when the list is empty, Value is replaced by the default and false
        /// is returned. Example: "4" checked against {2, 4} stays and gives true, while "abc"
        /// becomes the default.
        /// </summary>
        public bool EnsureValueRange(IEnumerable<Double> values, Double defaultValue)
        {
            if (IsDouble)
            {
                foreach (Double value in values)
                {
                    if (value == DoubleValue)
                    {
                        return true;
                    }
                }
            }
            DoubleValue = defaultValue;
            return false;
        }

        public bool EnsureValueRange(IEnumerable<Int32> values, Int32 defaultValue)
        {
            if (IsInt)
            {
                foreach (Int32 value in values)
                {
                    if (value == IntValue)
                    {
                        return true;
                    }
                }
            }
            IntValue = defaultValue;
            return false;
        }

        /// <summary>
        /// Uses an ordinal, case-sensitive comparison of the string form, so a null Value matches
        /// only an empty string in the list, and "Yes" does not match "yes".
        /// </summary>
        public bool EnsureValueRange(IEnumerable<String> values, String defaultValue)
        {
            foreach (String value in values)
            {
                if (value == StringValue)
                {
                    return true;
                }
            }
            StringValue = defaultValue;
            return false;
        }

        public override string ToString()
        {
            return StringValue;
        }
    }

    /// <summary>
    /// MVC binds this type through CustomConfigElementValueModelBinder.
    /// </summary>
    [ModelBinder(typeof(CustomConfigElementValueModelBinder))]
    public class CustomConfigElementValue : CustomConfigValue, ICollection<CustomConfigObject>, IEnumerable<CustomConfigObject>
    {
        /// <summary>
        /// Same-named sibling elements, in document order.
        /// </summary>
        List<CustomConfigObject> _list;

        public CustomConfigElementValue()
        {
            _list = new List<CustomConfigObject>();
        }

        /// <summary>
        /// Side effect: any read of Value, Attributes or Elements on an empty list adds a blank
        /// item, so Count goes from 0 to 1.
        /// </summary>
        public CustomConfigObject EnsureGetFirstElement()
        {
            if (Count == 0)
            {
                Add(new CustomConfigObject());
            }
            return _list[0];
        }

        public override SelfExpandingDictionary<String, CustomConfigObject> Attributes
        {
            get
            {
                return EnsureGetFirstElement().Attributes;
            }
            set
            {
                EnsureGetFirstElement().Attributes = value;
            }
        }

        public override SelfExpandingDictionary<String, CustomConfigElementValue> Elements
        {
            get
            {
                return EnsureGetFirstElement().Elements;
            }
            set
            {
                EnsureGetFirstElement().Elements = value;
            }
        }

        /// <summary>
        /// The typed accessors of the base go through this override, so they read and write the
        /// first item.
        /// </summary>
        public override Object Value
        {
            get { return EnsureGetFirstElement().Value; }
            set { EnsureGetFirstElement().Value = value; }
        }

        #region ICollection<CustomConfigObject> Member

        public void Add(CustomConfigObject item)
        {
            _list.Add(item);
        }

        public void Clear()
        {
            _list.Clear();
        }

        public bool Contains(CustomConfigObject item)
        {
            return _list.Contains(item);
        }

        public void CopyTo(CustomConfigObject[] array, int arrayIndex)
        {
            _list.CopyTo(array, arrayIndex);
        }

        public int Count
        {
            get
            {
                return _list.Count;
            }
        }

        public bool IsReadOnly
        {
            get { return false; }
        }

        public bool Remove(CustomConfigObject item)
        {
            return _list.Remove(item);
        }

        #endregion

        #region IEnumerable<CustomConfigObject> Member

        public IEnumerator<CustomConfigObject> GetEnumerator()
        {
            return _list.GetEnumerator();
        }

        #endregion

        #region IEnumerable Member

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        #endregion
    }

    /// <summary>
    /// Json.NET serializes this type through the named converter instead of its public properties.
    /// </summary>
    [JsonConverter(typeof(RenmeVan.Data.GarmeVanConfiguration.CustomConfigObjectConverter))]
    public class CustomConfigObject : CustomConfigValue
    {
        public CustomConfigObject()
        {
            Attributes = new SelfExpandingDictionary<String, CustomConfigObject>();
            Elements = new SelfExpandingDictionary<String, CustomConfigElementValue>();
        }

        public CustomConfigObject(Newtonsoft.Json.Linq.JObject configObj)
            : this()
        {
            if (configObj == null)
            {
                return;
            }

            foreach (JProperty prop in configObj.Properties())
            {
                if (prop.Name.StartsWith("@"))
                {
                    // TrimStart removes every leading '@', not just one.
                    Attributes.Add(prop.Name.TrimStart('@'), new CustomConfigObject { Value = prop.Value.Value<Object>() });
                }
                else if (prop.Name == "#text")
                {
                    Value = prop.Value.Value<Object>();
                }
                else
                {

                    var element = new CustomConfigElementValue();
                    switch (prop.Value.Type)
                    {
                        // Array entries that are objects are converted recursively; other entries
                        // become items holding only a value.
                        case JTokenType.Array:
                            foreach (JToken jtoken in prop.Value)
                            {
                                if (jtoken is JObject)
                                {
                                    element.Add(new CustomConfigObject(jtoken as JObject));
                                }
                                else
                                {
                                    element.Add(new CustomConfigObject { Value = jtoken.Value<Object>() });
                                }
                            }
                            break;
                        case JTokenType.Object:
                            element.Add(new CustomConfigObject(prop.Value as JObject));
                            break;
                        // A lone scalar child, such as "item":"y", becomes a one-item list.
                        default:
                            element.Add(new CustomConfigObject { Value = prop.Value.Value<Object>() });
                            break;
                    }
                    Elements.Add(prop.Name, element);
                }
            }
        }

        public CustomConfigObject(System.Xml.XmlNode xmlNode)
            : this()
        {
            ImportFromXml(xmlNode);
        }

        /// <summary>
        /// Merges into this object rather than replacing it. Attributes with the same local name
        /// overwrite, and children are appended, so importing the same node twice doubles every
        /// child list. Namespace prefixes are dropped, so "a:id" and "id" share one key. With
        /// several text or CDATA children the last one wins: for "x&lt;b/&gt;y", Value is "y".
        /// </summary>
        public void ImportFromXml(System.Xml.XmlNode xmlNode)
        {

            if (xmlNode == null)
            {
                return;
            }
            // Import attributes
            foreach (System.Xml.XmlAttribute attribute in xmlNode.Attributes)
            {
                if (Attributes.ContainsKey(attribute.LocalName))
                {
                    Attributes[attribute.LocalName] = new Data.CustomConfigObject { Value = attribute.Value };
                }
                else
                {
                    Attributes.Add(attribute.LocalName, new Data.CustomConfigObject { Value = attribute.Value });
                }
            }
            // import elements
            foreach (System.Xml.XmlNode node in xmlNode.ChildNodes)
            {
                if (node is System.Xml.XmlText || node is System.Xml.XmlCDataSection)
                {
                    Value = node.Value;
                }
                else if (node is System.Xml.XmlElement)
                {
                    // The self-expanding indexer creates the list on first use, so repeated child
                    // names collect under one key. Comments and whitespace nodes are not elements,
                    // so they are skipped.
                    Elements[node.LocalName].Add(new Data.CustomConfigObject(node));
                }
            }
        }

        /// <summary>
        /// Inverse of the JObject constructor: every child list is written as an array, even with
        /// one item, and "#text" is left out when Value is null.
        /// </summary>
        public Newtonsoft.Json.Linq.JObject ToJObject()
        {
            var result = new Newtonsoft.Json.Linq.JObject();

            foreach (var attribute in Attributes)
            {
                result.Add("@" + attribute.Key, Newtonsoft.Json.Linq.JToken.FromObject(attribute.Value.Value));
            }
            if (Value != null)
            {
                result.Add("#text", Newtonsoft.Json.Linq.JToken.FromObject(Value));
            }
            foreach (var element in Elements)
            {
                var jarray = new Newtonsoft.Json.Linq.JArray();
                foreach (var elemValue in element.Value)
                {
                    jarray.Add(elemValue.ToJObject());
                }
                result.Add(element.Key, jarray);

            }
            return result;
        }

        /// <summary>
        /// Builds the element without attaching it; the caller appends it. Attributes are written
        /// from their string form, and text is appended after all children, so text that came
        /// before child elements ends up last.
        /// </summary>
        public System.Xml.XmlNode ToXmlNode(String elementName, System.Xml.XmlDocument xmlDocument)
        {
            var element = xmlDocument.CreateElement(elementName);

            foreach (var attribute in Attributes)
            {
                element.SetAttribute(attribute.Key, attribute.Value.StringValue);
            }
            foreach (var childElement in Elements)
            {
                foreach (var childObject in childElement.Value)
                {
                    element.AppendChild(childObject.ToXmlNode(childElement.Key, xmlDocument));
                }
            }
            if (Value != null)
            {
                element.AppendChild(xmlDocument.CreateTextNode(StringValue));
            }
            return element;
        }

        public override string ToString()
        {
            return StringValue;
        }
    }
}
