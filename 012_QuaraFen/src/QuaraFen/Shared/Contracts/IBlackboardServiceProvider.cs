/*
 * Exposes a blackboard service and looks up the command info stored under a given key.
 */
using Dralevio.Longinus.Client.Monitoring.Blackboard;

namespace QuaraFen.Shared.Contracts
{
    public interface IBlackboardServiceProvider
    {
        #region Properties and fields

        IBlackboardService BlackboardService { get; }
        #endregion

        #region Methods

        IQuaraFenCommandInfo GetBlackboardCommand(string key);
        #endregion
    }
}
