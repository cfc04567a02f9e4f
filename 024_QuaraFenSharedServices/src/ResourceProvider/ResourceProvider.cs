/*
 * Loads script and template text by resource type through callbacks. It first asks the file stream
 * provider for the file under the type's folder. Any error from that provider triggers a fallback
 * to application resources, and the caller's error handler is called only when that lookup also
 * finds nothing or the stream is null.
 */
using System;
using System.Collections.Generic;
using System.IO;
using QuaraFen.Shared.Contracts;

namespace QuaraFen.Shared.Services.ResourceProvider
{
    public class ResourceProvider : IResourceProvider
    {
        /// <summary>
        /// Only Scripts and Templates are mapped, so any other ResourceType throws
        /// KeyNotFoundException in GetPathToResourceFromType.
        /// </summary>
        private Dictionary<ResourceType, string> resourceTypeToPath;
        private IApplicationResourceProvider appResourceProvider;
        private IFileStreamProvider fileStreamProvider;

        public ResourceProvider(IFileStreamProvider fileStreamProvider, IApplicationResourceProvider appResourceProvider)
        {
            this.fileStreamProvider = fileStreamProvider;
            this.appResourceProvider = appResourceProvider;

            resourceTypeToPath = new Dictionary<ResourceType, string>();
            resourceTypeToPath[ResourceType.Scripts] = @"/Scripts/";
            resourceTypeToPath[ResourceType.Templates] = @"/Templates/";
        }

        public void GetTextFromResourceFile(
            string path,
            ResourceType resourceType,
            Action<string> completedAction,
            Action<Exception> errorHandler)
        {
            // The reader disposes the stream after reading it, and a null stream is reported to
            // errorHandler instead of completedAction.
            GetStreamFromResourceFile(
                path,
                resourceType,
                (stream) =>
                {
                    if (stream != null)
                    {
                        using (var streamReader = new StreamReader(stream))
                        {
                            var script = streamReader.ReadToEnd();
                            completedAction(script);
                        }
                    }
                    else
                    {
                        errorHandler(new InvalidOperationException("No stream found."));
                    }
                }, errorHandler);
        }

        private void GetStreamFromResourceFile(
            string path,
            ResourceType resourceType,
            Action<Stream> completedAction,
            Action<Exception> errorHandler)
        {
            // The file lookup keeps only the file name: "a/b.js" with Scripts becomes
            // "/Scripts/b.js", while the fallback uses the full path.
            string fileName = Path.GetFileName(path);
            fileStreamProvider.TryProvide(
                GetPathToResourceFromType(resourceType) + fileName,
                (stream) =>
                {
                    completedAction(stream);
                },
                (ex) =>
                {
                    // The provider's exception is dropped in favour of the fallback lookup.
                    GetStreamFromApplicationResources(path, resourceType, completedAction, errorHandler);
                });
        }

        private void GetStreamFromApplicationResources(
            string path,
            ResourceType resourceType,
            Action<Stream> completedAction,
            Action<Exception> errorHandler)
        {
            // The leading slash is trimmed, so "a/b.js" with Scripts is looked up as
            // "Scripts/a/b.js" in the executing assembly.
            var stream = appResourceProvider.GetStream(GetPathToResourceFromType(resourceType).TrimStart('/') + path);
            if (stream == null)
            {
                errorHandler(new FileNotFoundException());
                return;
            }

            completedAction(stream);
        }

        private string GetPathToResourceFromType(ResourceType resourceType)
        {
            return resourceTypeToPath[resourceType];
        }
    }
}
