/*
 * Play condition kinds; ContentArea is an alias of Area, value 0.
 */
namespace Dralevio.Longinus.Server.Components.QuaraFen
{
    public enum PlayConditionType
    {
        Area = 0,
        Url = 1,
        ContentArea = Area
    }
}
