using System;
using System.IO;
using System.Reflection;
using System.Windows;
using System.Windows.Markup;
using System.Windows.Media.Imaging;
using System.Windows.Resources;
using QuaraFen.Shared.Contracts;

namespace QuaraFen.Shared.Services.ResourceProvider
{
    public class ApplicationResourceProvider : IApplicationResourceProvider
    {
        /// <summary>
        /// The simple name is the text of the full assembly name before the first comma, for
        /// example "Asm" from "Asm, Version=…".
        /// </summary>
        public string ExecutingAssemblyName
        {
            get
            {
                string result = Assembly.GetExecutingAssembly().FullName;
                return result.Substring(0, result.IndexOf(','));
            }
        }

        /// <summary>
        /// Takes the URI of a file located inside of an assembly and
        /// returns a Stream to the file.
        /// </summary>
        /// <param name="relativeUri">
        /// The relative file URI. For example, to get a resource that is located in the root of an
        /// application, use the relative URI "/MyResource.xaml".
        /// </param>
        /// <param name="assemblyName">The name of the assembly that the resource is contained within.</param>
        public Stream GetStream(string relativeUri, string assemblyName)
        {
            var sri = Application.GetResourceStream(new System.Uri(
                assemblyName + ";component/" + relativeUri, UriKind.Relative));

            if (sri == null)
                sri = Application.GetResourceStream(new System.Uri(
                    relativeUri, UriKind.Relative));

            if (sri != null)
                return sri.Stream;

            return null;
        }

        public Stream GetStream(string relativeUri)
        {
            return GetStream(relativeUri, ExecutingAssemblyName);
        }

        public BitmapImage GetBitmap(string relativeUri, string assemblyName)
        {
            var stream = GetStream(relativeUri, assemblyName);
            if (stream == null)
                return null;

            // The image is fully decoded with OnLoad caching before the stream is disposed.
            using (stream)
            {
                var bitmap = new BitmapImage();
                bitmap.BeginInit();
                bitmap.CacheOption = BitmapCacheOption.OnLoad;
                bitmap.StreamSource = stream;
                bitmap.EndInit();
                return bitmap;
            }
        }

        public BitmapImage GetBitmap(string relativeUri)
        {
            return GetBitmap(relativeUri, ExecutingAssemblyName);
        }

        public string GetString(string relativeUri, string assemblyName)
        {
            Stream stream = GetStream(relativeUri, assemblyName);
            if (stream == null)
                return null;

            using (var reader = new StreamReader(stream))
                return reader.ReadToEnd();
        }

        public string GetString(string relativeUri)
        {
            return GetString(relativeUri, ExecutingAssemblyName);
        }

        public object GetXamlObject(string relativeUri, string assemblyName)
        {
            Stream stream = GetStream(relativeUri, assemblyName);
            if (stream == null)
                return null;

            // The stream is not disposed here, so the caller's object graph owns any lazy reads
            // from it.
            return XamlReader.Load(stream);
        }

        public object GetXamlObject(string relativeUri)
        {
            return GetXamlObject(relativeUri, ExecutingAssemblyName);
        }
    }
}
