/*
 * Bit flags that select logging categories; All (7) is their union, and the later names are
 * aliases.
 */
using System;
namespace QuaraFen.Player.Contracts
{
    [Flags]
    public enum POPAILogLevel : int
    {
        None = 0,
        Campaign = 1,
        Playlist = 2,
        Media = 4,
        All = 7,
        Basic = Campaign,
        Campaigns = Campaign,
        Playlists = Playlist,
        PlayListItems = Media
    }
}
