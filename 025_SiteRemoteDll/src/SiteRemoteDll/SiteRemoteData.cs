namespace SiteRemoteDll
{
    using System;
    using System.Collections.Generic;
    using System.Runtime.InteropServices;
    using MSXML2;

    /// <summary>
    /// The plug-in's part of the kiosk configuration, which the kiosk hands to PluginData:
    /// &lt;heatmap enabled="true"&gt;&lt;scriptfile&gt;…&lt;/scriptfile&gt;&lt;url&gt;…&lt;/url&gt;…&lt;/heatmap&gt;.
    /// </summary>
    [ComVisible(true)]
    [ClassInterface(ClassInterfaceType.AutoDispatch)]
    public class SiteRemoteData
    {
        public SiteRemoteData()
        {
            // Used when the configuration has no scriptfile. %GarmeVanPath% is left unexpanded
            // here.
            HeatmapScriptFile = @"%GarmeVanPath%\SiteRemote\HeatMap.js";
            HeatmapURLs = new string[0];
        }

        public bool HeatmapEnabled { get; set; }
        public string HeatmapScriptFile { get; set; }
        public string[] HeatmapURLs { get; set; }

        /// <summary>Reads the plug-in's configuration element (the one that holds "heatmap").</summary>
        public void Load(IXMLDOMNode ak_Node)
        {
            // Without a heatmap element, every property keeps its current value.
            IXMLDOMElement lk_Heatmap = ak_Node.selectSingleNode("heatmap") as IXMLDOMElement;
            if (lk_Heatmap == null)
            {
                return;
            }

            // Only "true" in any case enables the heat map. A missing attribute gives an empty
            // string and so false.
            HeatmapEnabled = string.Equals(Convert.ToString(lk_Heatmap.getAttribute("enabled")), "true", StringComparison.OrdinalIgnoreCase);
            IXMLDOMNode lk_Script = lk_Heatmap.selectSingleNode("scriptfile");
            if (lk_Script != null)
            {
                HeatmapScriptFile = lk_Script.text;
            }

            List<string> lk_Urls = new List<string>();
            foreach (IXMLDOMNode lk_Url in lk_Heatmap.selectNodes("url"))
            {
                lk_Urls.Add(lk_Url.text);
            }

            // The URLs of each load replace the earlier ones.
            HeatmapURLs = lk_Urls.ToArray();
        }

        /// <summary>Whether the (normalized) URL is one of the heat map's pages.</summary>
        public bool IsURLInHeatmap(string as_Url)
        {
            foreach (string ls_Url in HeatmapURLs)
            {
                Uri lk_Url;
                // Configured URLs are compared in their Uri.ToString form, ignoring case, so
                // as_Url must be normalized the same way. Relative or malformed entries never
                // match.
                if (Uri.TryCreate(ls_Url, UriKind.Absolute, out lk_Url) && string.Equals(lk_Url.ToString(), as_Url, StringComparison.OrdinalIgnoreCase))
                {
                    return true;
                }
            }

            return false;
        }
    }
}
