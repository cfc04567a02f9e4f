/*
 * Value pair of a broadcast error code and its detail text.
 */
using Dralevio.Longinus.Server.Components.QuaraFen;

namespace QuaraFen.Shared.Contracts
{
    public struct Error
    {
        public BroadcastErrorCode Code;
        public string Details;
    }
}
