/*
 * Remote-control surface for the player, marked for JsonRPC and as an IUnknown-based COM
 * interface. It mirrors IPlayer using get/set methods instead of properties and ComArrayList
 * instead of arrays.
 */
using JsonRPC;
using System.Runtime.InteropServices;

namespace QuaraFen.Player.Contracts
{
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    [RPCInterface]
    public interface IQuaraFenRemoteControl
    {
        void SetAutoSchedule(bool state);

        bool GetAutoSchedule();

        CampaignItem GetCampaignItemById(int id);

        CampaignItem GetCampaignItemByPriority(int priority);

        ComArrayList GetCampaignItemsByName(string name);

        ComArrayList GetCampaignItems();

        void Stop();

        void Play(int campaignItemId);
        
        void PlayBroadcast();

        bool GetHasBroadcastLoaded();

        int GetCurrentlyPlayingCampaignId();
        
        /// <summary>
        /// These four notifications share their names with the IQuaraFenEvents callbacks.
        /// ComVisible(false) keeps them off the COM interface while they remain ordinary .NET
        /// members.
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
