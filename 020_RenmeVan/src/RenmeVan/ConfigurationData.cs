/*
 * Base for configuration objects loaded from and written back to XML through Json.NET's
 * XML-to-JSON mapping. SetData remembers the node, converts it to JSON and fills this instance's
 * mapped properties. It logs each failed member in ConversionErrors instead of stopping, then
 * calls the OnDataChanged hook. GetData runs the other way: it writes booleans and doubles through
 * dedicated converters and returns the root element of a new document. GetChangedData builds that
 * document and compares it with the node kept from SetData.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Web.Mvc;
using System.Xml;
using Microsoft.XmlDiffPatch;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json.Serialization;
using RenmeVan.Binders;
using RenmeVan.Data.GarmeVanConfiguration;
using RenmeVan.Helper;

namespace RenmeVan
{
    public class ConfigurationData : IConfigurationData
    {
        /// <summary>
        /// Static, so every instance and view share one select list of the four URL prefixes.
        /// </summary>
        public static SelectList Protocols = new SelectList(new[] { "http://", "https://", "file://", "ftp://" });

        /// <summary>
        /// Null until SetData runs; GetChangedData compares against it.
        /// </summary>
        protected XmlNode ConfigurationDataNode;

        public ConfigurationData()
        {
            ConversionErrors = new List<String>();
        }

        private void OnConversionError(Object sender, Newtonsoft.Json.Serialization.ErrorEventArgs args)
        {
            String descriptor = ""; ;
            if (args.ErrorContext.Member is string)
            {
                string member = args.ErrorContext.Member as String;
                if (!String.IsNullOrEmpty(member))
                {
                    if (member[0] == '@')
                        descriptor = "attribute '" + member.Remove(0, 1) + "'";
                    else if (member == "#text")
                        descriptor = "node value";
                    else descriptor = "element '" + member + "'";
                }
            }
            else if (args.ErrorContext.Member is int)
            {
                descriptor = "index " + args.ErrorContext.Member.ToString() + " of collection";
            }

            if (String.IsNullOrEmpty(descriptor))
            {
                // Reached for an empty member name, or for a member that is neither a string nor
                // an int.
                descriptor = "unknown entity '" + args.ErrorContext.Member.ToString() + "'";
            }

            string type = args.CurrentObject != null ? args.CurrentObject.GetType().Name : "";

            ConversionErrors.Add("Conversion of " + descriptor + " for type '" + type + "' failed: " + args.ErrorContext.Error.Message);

            // continue deserialization, skip everything that failed to parse
            args.ErrorContext.Handled = true;
        }

        public ICollection<string> ConversionErrors
        {
            get;
            private set;
        }

        public virtual void OnDataChanged()
        {
        }

        public void SetData(XmlNode Data)
        {
            this.ConfigurationDataNode = Data;
            // Attributes become "@name" members and text becomes "#text", matching the
            // JsonProperty names used by the data classes.
            String json = JsonConvert.SerializeXmlNode(Data);

            var jsonSettings = new JsonSerializerSettings
            {
                MissingMemberHandling = MissingMemberHandling.Ignore,
                Error = this.OnConversionError,
                NullValueHandling = NullValueHandling.Include,
                DefaultValueHandling = DefaultValueHandling.Include
            };

            // PopulateObject fills this existing instance, so values set by subclass constructors
            // stay for anything the XML does not contain.
            JsonConvert.PopulateObject(json, this, jsonSettings);

            OnDataChanged();
        }

        public XmlNode GetData()
        {
            var jsonSettings = new JsonSerializerSettings
            {
                NullValueHandling = NullValueHandling.Include,
                ContractResolver = new DefaultContractResolver(true)
            };
            // The converters are attached to the resolved Boolean and Double contracts, so every
            // bool and double member is written through them.
            jsonSettings.ContractResolver.ResolveContract(typeof(Boolean)).Converter = new BooleanLowerCaseConverter();
            jsonSettings.ContractResolver.ResolveContract(typeof(Double)).Converter = new DoubleInvariantConverter();
            String serializedJson = JsonConvert.SerializeObject(this, Newtonsoft.Json.Formatting.None, jsonSettings);
            var xmlDocument = JsonConvert.DeserializeXmlNode(serializedJson);

            // Inserted ahead of the root element, so the document starts with a UTF-8 XML
            // declaration.
            var xmlDeclaration = xmlDocument.CreateProcessingInstruction("xml", "version=\"1.0\" encoding=\"utf-8\"");
            xmlDocument.InsertBefore(xmlDeclaration, xmlDocument.FirstChild);

            return xmlDocument.DocumentElement;
        }

        public XmlNode GetChangedData()
        {
            var newConfigDataNode = GetData();

            // Child order, comments and whitespace are ignored, so reordered or reformatted but
            // otherwise equal XML compares as unchanged.
            var diff = new XmlDiff(XmlDiffOptions.IgnoreChildOrder | XmlDiffOptions.IgnoreComments | XmlDiffOptions.IgnoreWhitespace);
            StringBuilder builder = new StringBuilder();
            var writer = XmlWriter.Create(builder);
            var diffState = diff.Compare(newConfigDataNode, this.ConfigurationDataNode, writer);

            return newConfigDataNode;
        }
    }
}
