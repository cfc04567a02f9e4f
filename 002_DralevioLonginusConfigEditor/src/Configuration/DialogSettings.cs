/*
 * Maps the attributes of a configuration section onto typed properties that Program reads to size
 * and pin the main window, choose its start page and pick its icon.
 */
using System;
using System.Configuration;
using System.Drawing;

namespace Dralevio.Longinus.ConfigEditor.Configuration
{
	public class DialogSettings: ConfigurationSection
	{
		[ConfigurationProperty("minSize", Options = ConfigurationPropertyOptions.None)]
		public Size MinSize { get { return (Size) this["minSize"]; } }

		[ConfigurationProperty("maxSize")]
		public Size MaxSize { get { return (Size) this["maxSize"]; } }

		[ConfigurationProperty("url")]
		public Uri Url { get { return (Uri) this["url"]; } set { this["url"] = value; } }

        /// <summary>
        /// When the attribute is absent the form is kept on top.
        /// </summary>
        [ConfigurationProperty("topMost", DefaultValue = true)]
        public bool TopMost { get { return (bool)this["topMost"]; } set { this["topMost"] = value; } }

        /// <summary>
        /// Null or empty makes Program fall back to the embedded App icon.
        /// </summary>
        [ConfigurationProperty("icon", DefaultValue=null)]
	    public string Icon { get { return (string) this["icon"]; } set { this["icon"] = value; } }
	}
}
