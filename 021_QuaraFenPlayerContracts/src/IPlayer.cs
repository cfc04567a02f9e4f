/*
 * Contract for the playback engine. Campaign items are looked up by id, priority or name, and
 * playback is started or stopped. Changes are reported through settable Action callbacks, where a
 * plain assignment replaces any earlier handler.
 */
using System;
using QuaraFen.Shared.Contracts;
namespace QuaraFen.Player.Contracts
{
    public interface IPlayer
    {
        void Initialize();

        /// <summary>
        /// The bool travels with the playable to carry its new visibility.
        /// </summary>
        Action<IPlayable, bool> OnCampaignVisibilityChanged { get; set; }

        Action<IPlayable> OnNewBroadcast { get; set; }
        
        Action OnBroadcastRemoved { get; set; }

        Action<bool> OnIdleStateChanged { get; set; }

        bool AutoSchedule { get; set; }

        CampaignItem GetCampaignItemById(int id);

        CampaignItem GetCampaignItemByPriority(int priority);

        CampaignItem[] GetCampaignItemsByName(string name);

        CampaignItem[] GetCampaignItems();

        void Stop();

        void Play(int campaignItemId);

        void Play();

        bool HasBroadcast { get; }

        int CurrentlyPlayingCampaignId { get; }
    }
}
