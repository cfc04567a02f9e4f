/*
 * Converts playable settings to and from DataContractSerializer XML and answers questions about
 * them without building them. Reading by name takes two passes. First the PlayableSettingsName
 * element is found in the XML and the matching settings type is taken from the factory's exports.
 * Then the same stream is rewound and deserialised into that type, falling back to factory
 * defaults with a logged warning if that fails. Stream access goes through the file stream
 * provider and reports through completion and failure callbacks, while the string-based methods
 * return directly; playlist items keep the XML in their media file's CustomSettings.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using System.Xml;
using System.Xml.Linq;
using Dralevio.Longinus.Server.Components.QuaraFen;
using QuaraFen.Shared.Contracts;
using QuaraFen.Shared.Contracts.Playable;

namespace QuaraFen.Shared.Playable
{
    public class PlayableSettingsHelper
    {
        private readonly IFileStreamProvider mediaStreamProvider;
        private readonly IPlayableFactory playableFactory;
        private readonly IQuaraFenConfiguration configuration;
        private readonly ILogger logger;

        public PlayableSettingsHelper(IFileStreamProvider mediaStreamProvider, IPlayableFactory playableFactory, IQuaraFenConfiguration configuration, ILogger logger)
        {
            this.logger = logger;
            this.configuration = configuration;
            this.mediaStreamProvider = mediaStreamProvider;
            this.playableFactory = playableFactory;
        }

        public static IPlayableSettings DeepCloneSettings(IPlayableSettings originalSettings)
        {
            // Round-trips through XML of the runtime type, so only DataMember values survive the
            // copy; the result is null if the object read back is not IPlayableSettings.
            var serializer = new DataContractSerializer(originalSettings.GetType());
            var ms = new MemoryStream();
            serializer.WriteObject(ms, originalSettings);
            ms.Position = 0;
            return serializer.ReadObject(ms) as IPlayableSettings;
        }

        public IEnumerable<string> GetAssociatedFilesFromXml(string serializedSettings, string gadgetFileFolderPath, string backgroundFilePath = null)
        {
            var result = new List<string>();

            if (string.IsNullOrEmpty(serializedSettings))
            {
                return result;
            }

            TextReader reader = new StringReader(serializedSettings);
            var document = LoadDocument(reader);

            // Every element below AssociatedFiles adds a path, nested ones included; the match is
            // by local name, so namespaces do not matter.
            var associatedFilesXElement = document.Descendants().Where(e => e.Name.LocalName == "AssociatedFiles").FirstOrDefault();

            foreach (var item in associatedFilesXElement.Descendants())
            {
                // Slashes at the join are reduced to one: folder media/gadget/ and entry
                // /img/a.png give media/gadget/img/a.png.
                var prefixValue = gadgetFileFolderPath.TrimEnd(new[] { '/' });
                var path = prefixValue + "/" + item.Value.TrimStart(new[] { '/' });
                result.Add(path);
            }

            if (!string.IsNullOrEmpty(backgroundFilePath))
            {
                // The background file, when given, is appended last and without the folder prefix.
                result.Add(backgroundFilePath);
            }

            return result;
        }

        public bool DoesPlayableRequireWebBrowser(string serializedSettings)
        {
            if (string.IsNullOrEmpty(serializedSettings))
                return false;

            TextReader reader = new StringReader(serializedSettings);
            var document = LoadDocument(reader);
            string value = GetXmlValueFromXDocument(document, "RequiresLocalWebServer");
            // Case-insensitive, so True or TRUE also count; a missing element gives false.
            return value != null && value.ToLower() == "true";
        }

        public void DoesPlayableRequireWebBrowser(string path, Action<bool> completedAction, Action<Exception> failedAction)
        {
            // XML paths are taken as serialised settings and read through a stream provider, so
            // the answer may arrive later through completedAction; other paths are decided at once
            // by extension.
            if (path.ToLower().EndsWith(".xml"))
            {
                TryGetPlayableSettingsStream(path,
                                             stream => completedAction(GetRequireWebBrowserFromStream(stream)),
                                             failedAction);
            }
            else
            {
                var ext = Path.GetExtension(path);
                completedAction(GetRequireWebBrowserFromExtension(ext));
            }
        }

        private bool GetRequireWebBrowserFromExtension(string ext)
        {
            // Only PDF and Flash files need a browser, in any letter case: Report.PDF gives .PDF,
            // which is lowered to .pdf and returns true.
            switch (ext.ToLower())
            {
                case ".pdf":
                case ".swf":
                    return true;
            }
            return false;
        }

        private bool GetRequireWebBrowserFromStream(Stream stream)
        {
            string value = GetXmlValueFromStream(stream, "RequiresLocalWebServer");
            return value != null && value.ToLower() == "true";
        }

        private string GetXmlValueFromXDocument(XDocument document, string tagName)
        {
            var tag = document.Descendants().Where(e => e.Name.LocalName == tagName).FirstOrDefault();
            if (tag == null)
                return null;

            return tag.Value;
        }

        private string GetXmlValueFromStream(Stream stream, string tagName)
        {
            var document = LoadDocument(stream);

            return GetXmlValueFromXDocument(document, tagName);
        }

        private static XmlReaderSettings CreateReaderSettings()
        {
            // DTDs are skipped, no resolver is set so external references are not fetched, and
            // whitespace-only text nodes are dropped.
            return new XmlReaderSettings
                {
                    DtdProcessing = DtdProcessing.Ignore,
                    XmlResolver = null,
                    IgnoreWhitespace = true
                };
        }

        private static XDocument LoadDocument(TextReader textReader)
        {
            using (var xmlReader = XmlReader.Create(textReader, CreateReaderSettings()))
            {
                return XDocument.Load(xmlReader);
            }
        }

        private static XDocument LoadDocument(Stream stream)
        {
            // CloseInput defaults to false, so disposing the reader leaves the stream open for the
            // callers that rewind and read it again.
            using (var xmlReader = XmlReader.Create(stream, CreateReaderSettings()))
            {
                return XDocument.Load(xmlReader);
            }
        }

        private void TryGetPlayableSettingsStream(string path, Action<Stream> completedAction, Action<Exception> failedAction)
        {
            IFileStreamDataProvider provider;
            // The stream provider picks the data provider able to handle this path; without one,
            // failedAction receives a plain Exception and nothing is thrown.
            if (mediaStreamProvider.TryGetCapableDataProvider(path, out provider))
            {
                provider.ProvideStream(path,
                                       providedStream =>
                                       {
                                           // The stream is disposed as soon as completedAction
                                           // returns, so the callback must finish all of its
                                           // reading synchronously.
                                           using (providedStream)
                                           {
                                               completedAction(providedStream);
                                           }
                                       }
                        , failedAction);
            }
            else
            {
                failedAction(new Exception("Provider not found"));
            }
        }

        public void GetPlayableSettingsFromPath(string path
            , Action<IPlayableSettings> completedAction
            , Action<Exception> failedAction)
        {
            TryGetPlayableSettingsStream(path,
                                         stream =>
                                         {
                                             // Reading the name consumes the stream; it is rewound
                                             // only when the name is found, which is the only case
                                             // that reads it again.
                                             var playableSettingsName = GetPlayableSettingsNameFromStream(stream);
                                             if (!string.IsNullOrEmpty(playableSettingsName))
                                             {
                                                    var playableSettingsType = GetPlayableSettingsTypeFromName(playableSettingsName);
                                                    var playableSettings = GetPlayableSettingsFromStream(stream, playableSettingsType);
                                                    CheckSettingsObject(ref playableSettings, playableSettingsName);
                                                    completedAction(playableSettings);
                                             }
                                             else
                                             {
                                                    // A missing PlayableSettingsName is reported as a
                                                    // success with null settings, not as a failure.
                                                    completedAction(null);
                                             }
                                         },
                                         ex => failedAction(ex)
                );
        }

        private Type GetPlayableSettingsTypeFromName(string settingsName)
        {
            // The first export whose metadata name matches wins; the result is null when none
            // matches.
            var exportFactory = playableFactory.AvailablePlayableSettings.Where(e => e.Metadata.PlayableSettingsName == settingsName).FirstOrDefault();
            if (exportFactory != null)
            {
                // A throwaway instance is created only to learn its concrete type and is disposed
                // together with the export.
                using (var exp = exportFactory.CreateExport())
                {
                    return exp.Value.GetType();
                }
            }

            return null;
        }

        private IPlayableSettings GetPlayableSettingsFromStream(Stream stream
            , Type playableSettingsType)
        {
            // Rewound because the name lookup has already read the stream; Max quotas lift the
            // reader's size limits, and verifyObjectName false lets any root element name through.
            stream.Position = 0;
            var reader = XmlDictionaryReader.CreateTextReader(stream, XmlDictionaryReaderQuotas.Max);
            try
            {
                // Any deserialisation error, or no settings type under the name, yields null,
                // which CheckSettingsObject then replaces with defaults.
                DataContractSerializer serializer = new DataContractSerializer(playableSettingsType);
                return serializer.ReadObject(reader, false) as IPlayableSettings;
            }
            catch { return null; }
        }

        private static string GetPlayableSettingsNameFromStream(Stream stream)
        {
            var document = LoadDocument(stream);
            // Matched by local name anywhere in the document; the stream is rewound only on
            // success, so callers that get an empty string find it wherever the load left it.
            var playableSettingsElement = document.Descendants().Where(e => e.Name.LocalName == "PlayableSettingsName").FirstOrDefault();
            if (playableSettingsElement == null)
                return string.Empty;

            stream.Position = 0;
            return playableSettingsElement.Value;
        }

        public IPlayableSettings GetPlayableSettingsFromXml(string serializedSettings)
        {
            if (string.IsNullOrEmpty(serializedSettings))
            {
                return null;
            }

            // StreamWriter writes UTF-8 into the memory stream, which is rewound before reading;
            // disposing the writer closes the stream only after the result has been built.
            var ms = new MemoryStream();
            {
                using (StreamWriter writer = new StreamWriter(ms))
                {
                    writer.Write(serializedSettings);
                    writer.Flush();
                    writer.BaseStream.Position = 0;
                    // Unlike GetPlayableSettingsFromPath, an empty name does not stop the work
                    // here: the type lookup, the deserialisation and the factory fallback all
                    // still run with it.
                    var playableSettingsName = GetPlayableSettingsNameFromStream(ms);
                    var playableSettingsType = GetPlayableSettingsTypeFromName(playableSettingsName);
                    var playableSettings = GetPlayableSettingsFromStream(ms, playableSettingsType);
                    CheckSettingsObject(ref playableSettings, playableSettingsName);
                    return playableSettings;
                }
            }
        }

        private void CheckSettingsObject(ref IPlayableSettings settings, string playableSettingsName)
        {
            // Through ref, the caller's variable is replaced by the factory's default settings for
            // the name, so a failed read still yields settings for that name.
            if (settings == null)
            {
                logger.Log(LogLevel.Warn, "Playable settings could not be read! Name = " + playableSettingsName, "Application");
                settings = playableFactory.CreatePlaybleSettings(playableSettingsName);
            }
        }

        public string GetPlayableSettingsAsXml(IPlayableSettings playableSettings)
        {
            if (playableSettings == null)
            {
                return null;
            }

            // Serialised with the runtime type so that the subclass's own DataMember values are
            // included; the StreamReader reads the UTF-8 output back as one string.
            var serializer = new DataContractSerializer(playableSettings.GetType());
            using (MemoryStream ms = new MemoryStream())
            {
                serializer.WriteObject(ms, playableSettings);
                ms.Position = 0;

                using (var reader = new StreamReader(ms))
                {
                    return reader.ReadToEnd();
                }
            }
        }

        public void SetPlayableSettingsFromPlaylistItem(IPlayable playable)
        {
            // When there is nothing to apply, the playable's current settings stay untouched.
            if (playable.PlaylistItem == null || string.IsNullOrEmpty(playable.PlaylistItem.MediaFile.CustomSettings))
            {
                return;
            }

            playable.Settings = this.GetPlayableSettingsFromXml(playable.PlaylistItem.MediaFile.CustomSettings);
        }

        public void SetPlaylistItemSettingsFromPlayableSettings(PlaylistItem playlistItem, IPlayableSettings playableSettings)
        {
            if (playlistItem == null)
                return;

            // Null settings store null, which clears any earlier CustomSettings.
            playlistItem.MediaFile.CustomSettings = GetPlayableSettingsAsXml(playableSettings);
        }
    }

}
