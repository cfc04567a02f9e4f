/*
 * Declares the RPC contract shared by the control and the player process: queries and commands
 * flow from the control to the player through a proxy, and the player calls back the four
 * notification members.
 */
using System;
using JsonRPC;
using System.Runtime.InteropServices;

namespace QuaraFen.Player.Contracts
{
    /// <summary>
    /// Interface visible to clients for accessing.
    /// </summary>
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    [RPCInterface()]
    public interface IQuaraFenRemoteControl
    {
	    void SetAutoSchedule(bool state);

		bool GetAutoSchedule();

		CampaignItem GetCampaignItemById(Int32 id);

		CampaignItem GetCampaignItemByPriority(Int32 priority);

		ComArrayList GetCampaignItemsByName(String name);

		ComArrayList GetCampaignItems();

        void Stop();

        void Play(Int32 campaignItemId);

        void PlayBroadcast();

		bool GetHasBroadcastLoaded();

		int GetCurrentlyPlayingCampaignId();

        /// <summary>
        /// The notification members below are hidden from COM and serve only as callbacks from the
        /// player.
        /// </summary>
        [ComVisible(false)]
        void CampaignEnd(int id);

        [ComVisible(false)]
        void CampaignStart(int id);

        [ComVisible(false)]
        void BroadcastLoaded();

        [ComVisible(false)]
        void BroadcastUnloaded();
    }
}
