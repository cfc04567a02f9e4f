/*
 * Receives notifications when the application goes idle, resumes and shuts down.
 */
namespace QuaraFen.Shared.Contracts
{
    public interface IApplicationUsageTracker
    {
        #region Methods

        void ApplicationIdle();

        void ApplicationIdleResumed();

        void ShuttingDown();
        #endregion
    }
}
