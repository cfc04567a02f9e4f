/*
 * Data contracts for a campaign layout of a given width and height, divided into rectangular
 * sections placed by X and Y.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Dralevio.Longinus.Server.Components.QuaraFen
{
    [DataContract(Namespace = "")]
    public class Layout
    {
        [DataMember]
        public int Idx { get; set; }

        [DataMember]
        public int Campaign_Idx { get; set; }

        [DataMember]
        public int Width { get; set; }

        [DataMember]
        public int Height { get; set; }

        [DataMember]
        public List<Section> Sections { get; set; }
    }

    [DataContract(Namespace = "")]
    public class Section
    {
        [DataMember]
        public int Idx { get; set; }

        /// <summary>
        /// Links the section back to its owning Layout by index, mirroring the parent's Sections
        /// list.
        /// </summary>
        [DataMember]
        public int Layout_Idx { get; set; }

        [DataMember]
        public int X { get; set; }

        [DataMember]
        public int Y { get; set; }

        [DataMember]
        public int Width { get; set; }

        [DataMember]
        public int Height { get; set; }
    }
}
