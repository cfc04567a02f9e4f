using System;

namespace QuaraFen.Shared.Contracts
{
    public enum ResourceType
    {
        Scripts,
        Templates,
    }

    /// <summary>
    ///     Reads the text of a script or template file, from the broadcast files or the application's resources.
    /// </summary>
    public interface IResourceProvider
    {
        void GetTextFromResourceFile(string path, ResourceType resourceType, Action<string> completedAction, Action<Exception> errorHandler);
    }
}
