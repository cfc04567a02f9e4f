using System;

namespace QuaraFen.Shared.Logger
{
    /// <summary>
    /// The flags LogActionFlags provided to define additional actions to perform with the output log messages.
    /// </summary>
    [Flags]
    public enum LogActionFlags
    {
        /// <summary>
        /// No messages is to be logged.
        /// </summary>
        None = 0,
        /// <summary>
        /// The log messages is to be logged before the execution of the method.
        /// </summary>
        BeforeExecution = 1,
        /// <summary>
        /// The log message is to be logged after the execution of the method is successful.
        /// </summary>
        ExecutionSucceeded = 2,
        /// <summary>
        /// The log message is to be logged after the execution of the method failed with an exception.
        /// </summary>
        ExecutionFailed = 1 << 2,
        /// <summary>
        /// The log message is to be logged before the execution for an accessor.
        /// </summary>
        MemberTraceBeforeExecution = 1 << 3,
        /// <summary>
        /// The log message is to be logged after the execution of an accessor.
        /// </summary>
        MemberTraceAfterExecution = 1 << 4,
        /// <summary>
        /// The Default combination of flags defined the message for succeeded and failed execution.
        /// </summary>
        Default = ExecutionSucceeded | ExecutionFailed,
        /// <summary>
        /// The Extended combination of flags defined the message for succeeded and failed execution as well as member tracing.
        /// </summary>
        DefaultWithMemberTrace = Default | MemberTraceBeforeExecution | MemberTraceAfterExecution,
        /// <summary>
        /// The MemberTraceFlags combination of flags defined the message for member tracing.
        /// </summary>
        MemberTraceOnly = MemberTraceBeforeExecution | MemberTraceAfterExecution
    }
}
