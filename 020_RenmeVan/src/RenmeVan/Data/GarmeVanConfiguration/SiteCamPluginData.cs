/*
 * Holds video, voice and image mail settings for a component with a fixed class id, mapped to JSON
 * by Json.NET. The constructor enables all three mail kinds, sets a 320x200 image size, chooses no
 * devices and leaves the file age at zero. Four properties kept out of JSON give views over stored
 * fields. Two are device switches tied to the device objects and source-set flags, one is a
 * width-by-height string, and one is a keep-files flag derived from the file age.
 */
#region Using Directives

using System;

using RenmeVan.Validation;

using Newtonsoft.Json;

#endregion

namespace RenmeVan.Data.GarmeVanConfiguration
{
    public class SiteCamPluginData : ComponentData
    {
        public const string Clsid = "5aadd108-c1ba-4fe7-8096-65cf19d58e14";

        public SiteCamPluginData()
		{
            name = "SiteCam";
            allowvideomail = true;
            allowvoicemail = true;
            allowimagemail = true;
            videosourceset = false;
            audiosourceset = false;
            scaleimagesize = false;
            imagewidth = 320;
            imageheight = 200;
            maxvideolength = 10;
            maxaudiolength = 30;
            enablemediabutton = true;
            profileid = "afe69b3a-403f-4a1b-8007-0e21cfb3df84";
            videodevice = null;
            videomoniker = null;
            audiodevice = null;
            audiomoniker = null;
            deletefilesage = 0;
		}
		
		#region <<<< ComponentData overrides >>>>
		
		[JsonProperty("@name")]
		public override string name { get; set; }

        [JsonProperty("@enabled")]
        public override bool enabled { get; set; }
		
		/// <summary>
		/// Always returns the constant; assignments, including those made during deserialization,
		/// are dropped.
		/// </summary>
		public override string clsid {
			get {
				return Clsid;
			}
			set {
			}
		}

		#endregion	

        [JsonProperty("allow-video-mail")]
        public bool allowvideomail { get; set; }

        [JsonProperty("allow-voice-mail")]
        public bool allowvoicemail { get; set; }

        [JsonProperty("allow-image-mail")]
        public bool allowimagemail { get; set; }

        [JsonProperty("video-source-set")]
        public bool videosourceset { get; set; }

        [JsonProperty("audio-source-set")]
        public bool audiosourceset { get; set; }

        [JsonProperty("scale-image-size")]
        public bool scaleimagesize { get; set; }

        [JsonProperty("image-width")]
        public int imagewidth { get; set; }

        [JsonProperty("image-height")]
        public int imageheight { get; set; }

        [JsonProperty("max-video-length")]
        public int maxvideolength { get; set; }

        [JsonProperty("max-audio-length")]
        public int maxaudiolength { get; set; }

        [JsonProperty("enable-media-button")]
        public bool enablemediabutton { get; set; }

        [JsonProperty("profile-id")]
        public string profileid { get; set; }

        /// <summary>
        /// IgnoreAndPopulate leaves null devices and monikers out when writing and sets them to
        /// null when they are missing from the input, which matches the constructor.
        /// </summary>
        [JsonProperty("video-device", DefaultValueHandling = DefaultValueHandling.IgnoreAndPopulate)]
        public DeviceData videodevice { get; set; }

        [JsonProperty("video-moniker", DefaultValueHandling = DefaultValueHandling.IgnoreAndPopulate)]
        public MonikerData videomoniker { get; set; }

        [JsonProperty("audio-device", DefaultValueHandling = DefaultValueHandling.IgnoreAndPopulate)]
        public DeviceData audiodevice { get; set; }

        [JsonProperty("audio-moniker", DefaultValueHandling = DefaultValueHandling.IgnoreAndPopulate)]
        public MonikerData audiomoniker { get; set; }

        [JsonProperty("delete-files-age")]
        public int deletefilesage { get; set; }

        [JsonIgnore]
        public bool useaudiodevice {
            // Reports whether an audio device object is present, not the audiosourceset flag.
            // Setting true only raises that flag, so with no device stored the getter still
            // returns false. Setting false clears the device, its moniker and the flag together.
            get { return (audiodevice != null); }
            set
            {
                if (!value) 
                {
                    audiodevice = null;
                    audiomoniker = null;
                    audiosourceset = false;
                }
                else
                    audiosourceset = true;
            }
        }

        [JsonIgnore]
        public bool usevideodevice {
            // Works like useaudiodevice, but on the video device, the video moniker and
            // videosourceset.
            get { return (videodevice != null); }
            set
            {
                if (!value)
                {
                    videodevice = null;
                    videomoniker = null;
                    videosourceset = false;
                }
                else
                    videosourceset = true;
            }
        }

        [JsonIgnore]
        public string resolution {
            get { return string.Format("{0}x{1}", imagewidth, imageheight); }
            set
            {
                // '640x480' splits into '640' and '480', setting width 640 and height 480. Text
                // without an 'x' throws IndexOutOfRangeException, a non-number throws
                // FormatException, and parts after a second 'x' are ignored.
                var values = value.Split('x');
                imagewidth = int.Parse(values[0]);
                imageheight = int.Parse(values[1]);
            }
        }

        [JsonIgnore]
        public bool keepfiles {
            // True whenever the age is nonzero. Setting true writes 30, even over another nonzero
            // age such as 7, and setting false writes 0.
            get { return (deletefilesage != 0); }
            set { deletefilesage = value ? 30 : 0; }
        }
    }
}
