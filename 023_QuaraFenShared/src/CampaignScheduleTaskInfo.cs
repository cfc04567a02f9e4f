/*
 * Plain data holder pairing a campaign with a priority and a time window.
 */
using System;

using Dralevio.Longinus.Server.Components.QuaraFen;

namespace QuaraFen.Shared
{
    public class CampaignScheduleTaskInfo
    {
        public int Priority;

        public DateTime StartTime;

        public DateTime EndTime;

        public Campaign Campaign;
    }
}
