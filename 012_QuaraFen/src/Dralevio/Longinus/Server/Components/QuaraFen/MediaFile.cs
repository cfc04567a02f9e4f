/*
 * Data contracts describing a media file placed in a playlist: its path and type, natural size,
 * display order, margins, background color or file, transition, custom settings, byte size and
 * owning campaign. ArgbColor holds one byte per channel.
 */
using System;
using System.Runtime.Serialization;
using QuaraFen.Shared.Playable;

namespace Dralevio.Longinus.Server.Components.QuaraFen
{
    [DataContract(Namespace = "")]
    public class ArgbColor
    {
        [DataMember]
        public byte A { get; set; }

        [DataMember]
        public byte R { get; set; }

        [DataMember]
        public byte G { get; set; }
        
        [DataMember]
        public byte B { get; set; }
    }

    [DataContract(Namespace = "")]
    public class MediaFile
    {
        #region Properties and fields

        /// <summary>
        /// Builds a new opaque black color (alpha 255) on every read, so a caller that changes the
        /// returned object does not alter later defaults.
        /// </summary>
        public static ArgbColor DefaultBackgroundColor
        {
            get 
            { 
                return new ArgbColor()
                    {
                        A = 255,
                        R = 0,
                        G = 0,
                        B = 0
                    };
            }
        }

        [DataMember]
        public int Idx { get; set; }

        [DataMember]
        public string Path { get; set; }

        [DataMember]
        public MediaFileType Type { get; set; }

        [DataMember]
        public int NaturalWidth { get; set; }

        [DataMember]
        public int NaturalHeight { get; set; }

        [DataMember]
        public int Order { get; set; }

        [DataMember]
        public int MarginLeft { get; set; }

        [DataMember]
        public int MarginRight { get; set; }

        [DataMember]
        public int MarginTop { get; set; }

        [DataMember]
        public int MarginBottom { get; set; }

        /// <summary>
        /// May be null on a deserialized instance; DefaultBackgroundColor is not applied to it
        /// automatically.
        /// </summary>
        [DataMember]
        public ArgbColor BackgroundColor { get; set; }

        [DataMember]
        public string BackgroundFilePath { get; set; }

        [DataMember]
        public string TransitionEffect { get; set; }

        [DataMember]
        public double TransitionDuration { get; set; }

        [DataMember]
        public string CustomSettings { get; set; }

        [DataMember]
        public long SizeInBytes { get; set; }

        /// <summary>
        /// Null when the file is not tied to a campaign.
        /// </summary>
        [DataMember]
        public int? CampaignIdx { get; set; }

        /// <summary>
        /// This field should contain all associated thumbnail files.
        /// Each file name is seperated by a ', '.
        /// 
        /// This will generate an absolute path. 
        /// </summary>
        [DataMember]
        public string AssociatedFiles { get; set; }
        #endregion
    }
}
