using System;
using System.Runtime.Serialization;

namespace Dralevio.Longinus.Server.Components.QuaraFen
{
    /// <summary>
    /// Data contract for a play condition whose Value is read according to Type.
    /// </summary>
    [DataContract(Namespace = "")]
    public class PlayCondition
    {
        [DataMember]
        public int Idx { get; set; }

        /// <summary>
        /// Value is a string even when it holds an enum value such as a ContentArea, so both ends
        /// must format it the same way.
        /// </summary>
        [DataMember]
        public PlayConditionType Type { get; set; }

        /// <summary>
        /// This will contain e.g. the content area when the type parameter indicates the "Area"
        /// type enum value.
        /// </summary>
        [DataMember]
        public string Value { get; set; }

        //
        // Foreign key
        //
        [DataMember]
        public int PlaylistItemIdx { get; set; }
    }
}
