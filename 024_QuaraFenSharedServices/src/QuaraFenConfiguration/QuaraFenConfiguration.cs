/*
 * Supplies fixed URLs, receiver names and a local preview port as read-only properties. Several
 * URLs are built by plain concatenation from other properties, so a change to BaseUrl or the
 * server field flows into them.
 */
using Unity;
using QuaraFen.Shared.Contracts;
using QuaraFen.Shared.Logger;
using QuaraFen.Shared.Services.Web;

namespace QuaraFen.Shared.Services.QuaraFenConfiguration
{
    public class QuaraFenConfiguration : IQuaraFenConfiguration
    {
        private string serverUrl = string.Empty;
        private string baseUrl = string.Empty;
        private string webDavUrl = string.Empty;

        public QuaraFenConfiguration(IUnityContainer unityContainer)
        {
            WebDavUrl = string.Empty;
            WebDavPlainPath = string.Empty;
            WebDavVirtualPath = string.Empty;
        }

        public string WebDavUrl { get; private set; }
        public string WebDavPlainPath { get; private set; }
        public string WebDavVirtualPath { get; private set; }
        public string BaseUrl
        {
            get { return baseUrl; }
        }
        public string UploadUrl
        {
            // Uploads go to the same address as BaseUrl.
            get { return BaseUrl; }
        }
        public string ServiceUrl
        {
            get { return serverUrl + "SrsService/QuaraFen"; }
        }
        public string TempPath
        {
            get { return "\\Temp"; }
        }
        public string PreviewPlayerUrl
        {
            get { return BaseUrl + "quarafen/player.aspx"; }
        }
        public string LocalMessageReceiverPlayerName { get { return "QuaraFen.Management.Player"; } }
        public string LocalMessageReceiverManagementName { get { return "QuaraFen.Management"; } }

        public int LocalPreviewWebServerPort { get { return 8092; } }
        public string LocalPreviewWebServerHost { get { return "http://localhost"; } }
        public string LocalPreviewWebServerUrl
        {
            get { return LocalPreviewWebServerHost + ":" + LocalPreviewWebServerPort; }
        }
    }
}
