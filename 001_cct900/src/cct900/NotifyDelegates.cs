/*
 * Declares the callback signatures for device events. Coin and note events (accepted, escrowed,
 * rejected) each pass the item index and the k_ccTalkDevice that reported it. Messages carry text
 * with an e_LogLevel, and peripheral polls carry a whSelPollResponse.
 */
using System.Resources;

using System.Windows.Forms;
using ccTalkLib;

using GarmeVanRuntimeLib;
using whCcTalkCommunication;


namespace cct900
{
	internal delegate void NotifyCoinAcceptedDelegate(int ai_CoinIndex, k_ccTalkDevice ak_ccTalkDevice);

	internal delegate void NotifyCoinEscrowedDelegate(int ai_CoinIndex, k_ccTalkDevice ak_ccTalkDevice);

	internal delegate void NotifyCoinRejectedDelegate(int ai_CoinIndex, k_ccTalkDevice ak_ccTalkDevice);

	/// <summary>
	/// The levels rise in steps of ten, from Noise at 0 to FatalError at 50, so they can be
	/// compared as numbers.
	/// </summary>
	internal delegate void NotifyMessageDelegate(string as_Message, e_LogLevel ae_Level);

	internal delegate void NotifyNoteAcceptedDelegate(int ai_NoteIndex, k_ccTalkDevice ak_ccTalkDevice);

	internal delegate void NotifyNoteEscrowedDelegate(int ai_NoteIndex, k_ccTalkDevice ak_ccTalkDevice);

	internal delegate void NotifyNoteRejectedDelegate(int ai_NoteIndex, k_ccTalkDevice ak_ccTalkDevice);

	internal delegate void NotifyPeripheralsDelegate(whSelPollResponse ae_PollResponse);
}
