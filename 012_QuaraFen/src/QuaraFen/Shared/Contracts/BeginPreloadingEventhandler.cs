/*
 * Parameterless delegate for handlers notified when preloading begins.
 */
namespace QuaraFen.Shared.Contracts
{
    public delegate void BeginPreloadingEventhandler();
}
