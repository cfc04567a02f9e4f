/*
 * Contract for loading application resources by relative URI as a stream, bitmap, string or XAML
 * object; each form has one overload taking an assembly name and one without it.
 */
using System.IO;
using System.Windows.Media.Imaging;

namespace QuaraFen.Shared.Contracts
{
    public interface IApplicationResourceProvider
    {
        #region Methods

        Stream GetStream(string relativeUri, string assemblyName);

        Stream GetStream(string relativeUri);

        BitmapImage GetBitmap(string relativeUri, string assemblyName);

        BitmapImage GetBitmap(string relativeUri);

        string GetString(string relativeUri, string assemblyName);

        string GetString(string relativeUri);

        object GetXamlObject(string relativeUri, string assemblyName);

        object GetXamlObject(string relativeUri);
        #endregion
    }
}
