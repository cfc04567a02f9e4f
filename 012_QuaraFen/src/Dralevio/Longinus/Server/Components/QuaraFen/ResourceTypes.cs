/*
 * Resource kinds, implicitly numbered Section 0, Layout 1, Machine 2.
 */
namespace Dralevio.Longinus.Server.Components.QuaraFen
{
    public enum ResourceTypes
    {
        Section = 0,
        Layout,
        Machine,
    }
}
