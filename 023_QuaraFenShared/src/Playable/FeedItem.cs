using System;
using System.ComponentModel;

namespace QuaraFen.Shared.Playable
{
    /// <summary>
    /// One feed entry; Title and Description drop trailing spaces, and only the trailer properties
    /// raise change notifications.
    /// </summary>
    public class FeedItem : PropertyChangedBase
    {
        private string title;
        private string titleTrailer;

        private string description;
        private string descriptionTrailer;

        /// <summary>
        /// Gets or sets the title.
        /// </summary>
        /// <value>The title.</value>
        public string Title
        {
            get { return title; }
            set
            {
                // Only spaces are trimmed, not other whitespace; a null value throws.
                title = value.TrimEnd(' ');
            }
        }

        /// <summary>
        /// Gets or sets the title trailer.
        /// </summary>
        /// <value>The title trailer.</value>
        public string TitleTrailer
        {
            get { return titleTrailer; }
            set
            { 
                titleTrailer = value;
                OnPropertyChanged("TitleTrailer");
            }
        }

        /// <summary>
        /// Gets or sets the URL.
        /// </summary>
        /// <value>The URL.</value>
        public string Url { get; set; }

        /// <summary>
        /// Gets or sets the description.
        /// </summary>
        /// <value>The description.</value>
        public string Description
        {
            get { return description; }
            set
            {
                // Only spaces are trimmed, not other whitespace; a null value throws.
                description = value.TrimEnd(' ');
            }
        }

        /// <summary>
        /// Gets or sets the description trailer.
        /// </summary>
        /// <value>The description trailer.</value>
        public string DescriptionTrailer
        {
            get { return descriptionTrailer; }
            set
            {
                descriptionTrailer = value;
                OnPropertyChanged("DescriptionTrailer");
            }
        }

        /// <summary>
        /// Gets or sets the published date.
        /// </summary>
        /// <value>The published date.</value>
        public DateTimeOffset PublishedDate { get; set; }
    }
}
