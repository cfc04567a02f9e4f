/*
 * IDispatch-only COM interface for broadcast and campaign notifications. Late-bound clients bind
 * by these fixed DispIds, so renumbering them breaks existing handlers.
 */
using System.Runtime.InteropServices;

namespace QuaraFen.Player.Contracts
{
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface IQuaraFenEvents
    {
        [DispId(60000)]
        void OnBroadcastLoaded();

        [DispId(60001)]
        void OnBroadcastUnloaded();

        [DispId(60002)]
        void OnCampaignEnd(int id);

        [DispId(60003)]
        void OnCampaignStart(int id);
    }
}
