/*
 * Distinguishes an ordinary playlist, value 0, from a broadcast, value 1.
 */
namespace Dralevio.Longinus.Server.Components.QuaraFen
{
    public enum PlaylistType
    {
        Playlist = 0,
        Broadcast = 1,
    }
}
