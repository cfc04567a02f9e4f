/*
 * Display areas for content; Any aliases Anywhere, ContentArea1 aliases MainDisplay, and the
 * screensaver areas start at 64, giving 64, 65 and 66.
 */
namespace Dralevio.Longinus.Server.Components.QuaraFen
{
    public enum ContentArea
    {
        Anywhere = 0,
        Any = Anywhere,
        MainDisplay = 1,
        ContentArea1 = MainDisplay,
        SecondDisplay,
        ThirdDisplay,
        ScreensaverOffset = 64,
        ScreensaverMainDisplay = ScreensaverOffset + 0,
        ScreensaverSecondDisplay = ScreensaverOffset + 1,
        ScreensaverThirdDisplay = ScreensaverOffset + 2,
    }
}
