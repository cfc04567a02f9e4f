namespace QuaraFen.Shared.Contracts
{
    /// <summary>
    ///     Addresses and names of the player's servers and local services.
    /// </summary>
    public interface IQuaraFenConfiguration
    {
        string WebDavUrl { get; }

        string WebDavPlainPath { get; }

        string WebDavVirtualPath { get; }

        string BaseUrl { get; }

        string UploadUrl { get; }

        string ServiceUrl { get; }

        string TempPath { get; }

        string PreviewPlayerUrl { get; }

        string LocalMessageReceiverPlayerName { get; }

        string LocalMessageReceiverManagementName { get; }

        int LocalPreviewWebServerPort { get; }

        string LocalPreviewWebServerHost { get; }

        string LocalPreviewWebServerUrl { get; }
    }
}
