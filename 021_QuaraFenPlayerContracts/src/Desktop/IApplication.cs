/*
 * Contract for the desktop host's run-mode flags, the active content area, and a query that takes
 * a content area.
 */
using Dralevio.Longinus.Server.Components.QuaraFen;
namespace QuaraFen.Player.Contracts.Desktop
{
	public interface IApplication
	{
        bool IsPreview { get; set; }

        bool IsScreensaver { get; set; }

		bool IsConfig { get; set; }
		
		bool IsActiveX { get; set; }

        ContentArea ActiveContentArea { get; set; }

		bool GetIsInActiveContentArea( ContentArea contentArea );
	}
}
