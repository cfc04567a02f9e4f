/*
 * Data contract for a playlist or a broadcast: a name, an optional team, a version string, change
 * and publish timestamps, and its items.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Dralevio.Longinus.Server.Components.QuaraFen
{
    [DataContract(Namespace = "")]
    public class Playlist
    {
        #region ctor

        /// <summary>
        /// Sets the default version for instances built in code; DataContractSerializer does not
        /// run constructors when deserializing, so Version then comes only from the data.
        /// </summary>
        public Playlist()
        {
            Version = "1.0.0.0";
        }

        #endregion

        #region Properties and fields

        [DataMember]
        public int Idx { get; set; }

        [DataMember]
        public string Version { get; set; }

        [DataMember]
        public int? TeamIdx { get; set; }

        [DataMember]
        public PlaylistType Type { get; set; }

        [DataMember]
        public string Name { get; set; }

        [DataMember]
        public List<PlaylistItem> PlaylistItems { get; set; }

        [DataMember]
        public DateTime? LastChanged { get; set; }

        [DataMember]
        public DateTime? LastPublished { get; set; }

        #endregion
    }
}
