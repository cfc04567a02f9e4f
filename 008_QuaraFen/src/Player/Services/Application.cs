/*
 * Holds the player's run-mode flags and the currently active content area as plain settable state,
 * and answers whether a given content area applies right now.
 */
using Dralevio.Longinus.Server.Components.QuaraFen;
using QuaraFen.Player.Contracts.Desktop;

namespace QuaraFen.Player.Services
{
    public class Application : IApplication
    {
        public bool IsPreview
        {
            get;
            set;
        }

        public bool IsScreensaver
        {
            get;
            set;
        }

        public bool IsConfig
        {
            get;
            set;
        }

        public bool IsActiveX
        {
            get;
            set;
        }

        public ContentArea ActiveContentArea
        {
            get;
            set;
        }

        /// <summary>
        /// Any matches whatever ActiveContentArea is; every other value matches only when it equals
        /// the active area.
        /// </summary>
        public bool GetIsInActiveContentArea(ContentArea contentArea)
        {
            return contentArea == ContentArea.Any || contentArea == this.ActiveContentArea;
        }
    }
}
