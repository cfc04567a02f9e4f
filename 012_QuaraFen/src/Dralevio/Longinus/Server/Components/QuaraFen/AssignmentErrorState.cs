/*
 * Enumerates assignment error states; None is zero, the default value.
 */
namespace Dralevio.Longinus.Server.Components.QuaraFen
{
    public enum AssignmentErrorState
    {
        None = 0,
        Unknown = 1,
        NotSupported = 2
    }
}
