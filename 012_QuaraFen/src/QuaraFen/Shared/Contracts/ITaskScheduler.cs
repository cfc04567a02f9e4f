using System;

namespace QuaraFen.Shared.Contracts
{
    /// <summary>
    ///     Runs actions once or periodically from a start time; disposing the result cancels them.
    /// </summary>
    public interface ITaskScheduler
    {
        IDisposable Schedule(DateTime startTime, Action action);

        IDisposable Schedule(TimeSpan startTimeSpan, Action action);

        IDisposable Schedule(DateTime startTime, TimeSpan periodTimeSpan, Action action);

        IDisposable Schedule(TimeSpan startTimeSpan, TimeSpan periodTimeSpan, Action action);

        IDisposable Schedule<T>(DateTime startTime, Action<T> action, T data);

        IDisposable Schedule<T>(TimeSpan startTimeSpan, Action<T> action, T data);

        IDisposable Schedule<T>(DateTime startTime, TimeSpan periodTimeSpan, Action<T> action, T data);

        IDisposable Schedule<T>(TimeSpan startTimeSpan, TimeSpan periodTimeSpan, Action<T> action, T data);

        IDisposable Schedule<T>(ScheduleTask<T> taskData);
    }

    /// <summary>
    ///     A task scheduler that runs the actions on the dispatcher's thread.
    /// </summary>
    public interface IDispatchTaskScheduler : ITaskScheduler
    {
    }
}
