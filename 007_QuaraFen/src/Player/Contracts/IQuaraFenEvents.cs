/*
 * Declares the dispatch interface through which the control's four events reach COM hosts, each
 * under a fixed dispatch id.
 */
using System;
using System.Runtime.InteropServices;

namespace QuaraFen.Player.Contracts
{
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface IQuaraFenEvents
    {
        [DispId(0xea60)]
        void OnBroadcastLoaded();

        [DispId(0xea61)]
        void OnBroadcastUnloaded();

        [DispId(0xea62)]
		void OnCampaignEnd(Int32 id);
		
		[DispId(0xea63)]
        void OnCampaignStart(Int32 id);
    }
}
