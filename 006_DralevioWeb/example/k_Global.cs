using System;
using System.IO;
using System.Web;
using Dralevio.Web.WebDAV;

namespace WebDAVExample
{
    /// <summary>
    /// The example site's application: one file system, lock pool and custom property cache for
    /// every session (a lock must hold against every client), kept in the application's state,
    /// which the sessions' k_FileSystemModule then finds; at the end the pool and the cache are
    /// disposed, which writes them to .lock and .propnamecache for the next start.
    /// </summary>
    public class k_Global : HttpApplication
    {
        protected void Application_Start(object sender, EventArgs e)
        {
            try
            {
                k_SimpleFileSystemSource.Default.EnsureFileSystem(HttpContext.Current, k_FileSystemModule.Environment);
            }
            catch (DirectoryNotFoundException)
            {
                // No data directory: the sessions get none either, and requests answer 401.
            }
        }

        protected void Application_End(object sender, EventArgs e)
        {
            foreach (string ls_Key in Application.AllKeys)
            {
                var lk_Disposable = Application[ls_Key] as IDisposable;
                if (lk_Disposable != null)
                    lk_Disposable.Dispose();
            }
        }
    }
}
