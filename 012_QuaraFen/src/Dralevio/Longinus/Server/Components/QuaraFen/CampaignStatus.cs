/*
 * Campaign scheduling state; NotScheduled is zero, so a default-constructed campaign has that
 * status.
 */
namespace Dralevio.Longinus.Server.Components.QuaraFen
{
    public enum CampaignStatus
    {
        NotScheduled = 0,
        Active = 1,
        Inactive = 2,
    }
}
