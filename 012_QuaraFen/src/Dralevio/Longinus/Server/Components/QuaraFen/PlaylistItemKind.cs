/*
 * Kinds of playlist item, implicitly numbered File 0 through Layout 3.
 */
namespace Dralevio.Longinus.Server.Components.QuaraFen
{
    public enum PlaylistItemKind
    {
        File,
        Playlist,
        Campaign,
        Layout,
    };

}
