using System;

namespace Dralevio.Longinus.ConfigEditor.GarmeVan
{
    /// <summary>
    /// Licensed features.
    /// </summary>
    [Flags]
    public enum LicensedFeatures : ushort
    {
        /// <summary>
        /// Site Remote.
        /// </summary>
        SiteRemote = 0x0000,
        /// <summary>
        /// Touch Screen.
        /// </summary>
        TouchScreen = 0x0100,
        /// <summary>
        /// SiteCash.
        /// </summary>
        SiteCash = 0x0004,
        /// <summary>
        /// SiteCoach.
        /// </summary>
        SiteCoach = 0x0001,
        /// <summary>
        /// SiteCam.
        /// </summary>
        SiteCam = 0x0008,
        /// <summary>
        /// SiteDog.
        /// </summary>
        SiteDog = 0x0020,
        /// <summary>
        /// SitePhone.
        /// </summary>
        SitePhone = 0x0400,
        /// <summary>
        /// SiteSkin.
        /// </summary>
        SiteSkin = 0x0002,
    }
}
