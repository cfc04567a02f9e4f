/*
 * Lazily creates and caches, per HTTP context, the file system and lock pool that a file-system
 * source hands to the WebDAV handlers.
 */
using System.Web;
using Dralevio.Common.FileSystem;
using Dralevio.Web.WebDAV.Lock;

namespace Dralevio.Web.WebDAV
{
    public static class IFileSourceExt
    {
        /// <summary>
        /// Creates and caches the file system for this context on first use, along with a lock pool
        /// and the custom property converters if none exist yet, so later calls reuse the same
        /// instances.
        /// </summary>
        public static IFileSystem EnsureFileSystem(this IFileSystemSource ak_Source, HttpContext ak_Context, Common.IEnvironmentDescription ak_Enviroment)
        {
            var lk_FS = ak_Source.GetFileSystem(ak_Context);
            if (lk_FS != null)
            {
                return lk_FS;
            }

            lk_FS = ak_Source.CreateFileSystem(ak_Context, ak_Enviroment);
            // The file system is stored before the lock pool is created, so the pool is built from
            // the same instance the context now holds.
            ak_Source.SetFileSystem(ak_Context, lk_FS);

            // A pool or converter set already on the context is kept rather than rebuilt.
            if (ak_Source.GetLockPool(ak_Context) == null)
            {
                ak_Source.SetLockPool(ak_Context, ak_Source.CreateLockPool(ak_Context, lk_FS));
            }

            if (ak_Source.GetCustomConverters(ak_Context) == null)
            {
                ak_Source.SetCustomConverters(ak_Context, ak_Source.CreateCustomConverters(ak_Context, lk_FS));
            }

            return lk_FS;
        }

        public static k_LockPool EnsureLockPool(this IFileSystemSource ak_Source, HttpContext ak_Context)
        {
            var lk_LockPool = ak_Source.GetLockPool(ak_Context);
            if (lk_LockPool != null)
            {
                return lk_LockPool;
            }

            // A lock pool is never created unless a file system is already on the context. Callers
            // need EnsureFileSystem or an equivalent set first; otherwise this throws an
            // HttpException with status 401.
            var lk_FS = ak_Source.GetFileSystem(ak_Context);
            if (lk_FS == null)
            {
                throw new HttpException(401, "Unable to create lock pool: corresponding file system is missing");
            }

            lk_LockPool = ak_Source.CreateLockPool(ak_Context, lk_FS);
            ak_Source.SetLockPool(ak_Context, lk_LockPool);
            return lk_LockPool;
        }
    }
}
