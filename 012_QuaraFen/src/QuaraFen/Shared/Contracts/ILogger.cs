using System;

namespace QuaraFen.Shared.Contracts
{
    public interface ILogger
    {
        #region Methods

        /// <summary>
        /// Logs a message.
        /// </summary>
        /// <param name="message"></param>
        /// <param name="context"></param>
        void Log(string message, string context = "Application");

        /// <summary>
        /// Logs a message with a certain log level.
        /// </summary>
        /// <param name="level"></param>
        /// <param name="message"></param>
        /// <param name="context"></param>
        void Log(LogLevel level, string message, string context = "Application");
        /// <summary>
        /// Warnings take the exception as a separate argument, and context defaults to
        /// "Application".
        /// </summary>
        void LogWarn(string message, Exception e, string context = "Application");

        /// <summary>
        ///     Logs a fatal error but does not automatically terminate the application.
        /// </summary>
        /// <param name="message"></param>
        /// <param name="context"></param>
        void Fatal(string message, Exception e, string context = "Application");
        #endregion
    }
}
