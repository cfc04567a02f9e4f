/*
 * Plain data record for one campaign entry, kept as public fields so GetPropertyInfos can
 * enumerate every one of them by reflection.
 */
namespace QuaraFen.Player.Contracts
{
    public class CampaignItem : ComObjectBase
    {
        public string Name;
        public int Priority;
        public int Id;
        public float DurationInSeconds;
        public float StartTimeOfDayInSeconds;
        public float EndTimeOfDayInSeconds;
        public bool IsScriptControlled;
        public ComArrayList AllowedWeekdays;
        public int Width;
        public int Height;
    }
}
