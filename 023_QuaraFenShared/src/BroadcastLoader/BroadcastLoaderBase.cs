/*
 * Base for playlist loaders: derived classes implement Load and can call Deserialize to turn an
 * XML stream into a Playlist. One serializer, built with a fixed set of extra types, is shared by
 * every instance and derived type.
 */
namespace QuaraFen.Shared.BroadcastLoader
{
    #region Using

    using System;
    using System.IO;
    using System.Windows.Controls;
    using System.Xml;
    using System.Xml.Serialization;
    using Contracts;
    using PostSharp.Aspects;
    using Dralevio.Longinus.Server.Components.QuaraFen;
    using Shared.Logger;

    #endregion

    public abstract class BroadcastLoaderBase : IBroadcastLoader
    {
        #region Private Members

        private static Type[] knownTypes = new Type[]
            {
                typeof(Channel),
                typeof(Playlist),
                typeof(PlaylistItem),
                typeof(PlaylistItemKind),
                typeof(Layout),
                typeof(Section),
                typeof(TemporalCondition)
            };

        /// <summary>
        /// Built once when the type initializes; the extra types let the serializer handle those
        /// classes inside the playlist graph.
        /// </summary>
        private static readonly XmlSerializer playlistSerializer = new XmlSerializer(typeof(Playlist), knownTypes);

        #endregion

        #region IBroadcastLoader Interface Members

        /// <summary>
        /// Loads the playlist from the specified location
        /// </summary>
        /// <param name="path">The path</param>
        /// <returns>The playlist</returns>
        public abstract Playlist Load(string path);

        #endregion

        #region Protected Members

        protected Playlist Deserialize(Stream stream)
        {
            // The serializer is built once with the known types passed in and shared by all calls.
            XmlSerializer xml = playlistSerializer;
            // A document carrying a DTD makes the reader throw an XmlException instead of
            // processing it, and no external resources are resolved.
            XmlReaderSettings settings = new XmlReaderSettings { DtdProcessing = DtdProcessing.Prohibit, XmlResolver = null };
            // The reader is disposed here but, with default settings, leaves the stream open; the
            // caller still owns it.
            using (XmlReader reader = XmlReader.Create(stream, settings))
            {
                return (Playlist)xml.Deserialize(reader);
            }
        }

        #endregion
    }
}
