/*
 * Shared data contract for playable settings: subclasses supply fixed names and defaults, while
 * this base carries the version stamp, the associated file list and the web-server and preview
 * flags that callers inspect.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using Dralevio.Longinus.Server.Components.QuaraFen;
using QuaraFen.Shared.Contracts;
using QuaraFen.Shared.Contracts.Playable;

namespace QuaraFen.Shared.Playable
{
    [DataContract]
    public abstract class PlayableSettingsBase : IPlayableSettings
    {
        private string version;

        #region IPlayableSettings Interface Implementation

        [DataMember]
        public abstract string PlayableName { get; set; }

        [DataMember]
        public abstract string PlayableSettingsName { get; set; }

        public abstract void ResetToDefaultValues();
        #endregion IPlayableSettings Interface Implementation

        #region Constructor

        public PlayableSettingsBase()
        {
            // DataContractSerializer does not call constructors, so on deserialisation Version
            // holds whatever the XML contains, or null if the element is absent.
            this.Version = "1.0.0.0";
        }

        #endregion Constructor

        #region Public Members

        [DataMember]
        public IEnumerable<string> AssociatedFiles { get; set; }

        [DataMember]
        public virtual bool RequiresLocalWebServer
        {
            get { return false; }
            // The empty setter lets the flag be written to XML, where PlayableSettingsHelper looks
            // for it, while reading back keeps each class's own getter value.
            set { }
        }

        public virtual bool CanBePreviewedInBrowser
        {
            get { return true; }
        }

        public virtual ArgbColor DefaultBackgroundColor
        {
            get { return MediaFile.DefaultBackgroundColor; }
        }

        [DataMember]
        public string Version
        {
            get { return version; }
            set { version = value; }
        }

        #endregion Public Members
    }
}
