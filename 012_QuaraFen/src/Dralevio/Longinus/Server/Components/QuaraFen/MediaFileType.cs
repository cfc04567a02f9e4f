/*
 * Kinds of media file; Unknown is zero, the default for an unset type.
 */
namespace Dralevio.Longinus.Server.Components.QuaraFen
{
    public enum MediaFileType
    {
        Unknown = 0,
        Folder = 1,
        Image = 2,
        Video = 3,
        Audio = 4,
        Gadget = 5,
        Text = 6,
        Pdf = 7,
     }
}
