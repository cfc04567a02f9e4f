using RenmeVan;

namespace RenmeVan.Data.GarmeVanConfiguration
{
	/// <summary>
	/// Enumerates the possible docking areas for panels.
	/// </summary>
	public enum DisplayModes : int
	{
		/// <summary>
		/// Indicates that the panel is docked to the top of the parent window.
		/// </summary>
		Top = 0,

		/// <summary>
		/// Indicates that the panel is docked to the bottom of the parent window.
		/// </summary>
		Bottom = 1,

		/// <summary>
		/// Indicates that the panel is docked to the right of the parent window.
		/// </summary>
		Right = 2,

		/// <summary>
		/// Indicates that the panel is docked to the left of the parent window.
		/// </summary>
		Left = 3,

		/// <summary>
		/// Indicates that the given window automatically fits to the desktop.
		/// </summary>
		FullScreen = 4,

		/// <summary>
		/// Indicates no special behavior.
		/// </summary>
		None = 5
	};
}
