using System.Web;
using System.Web.SessionState;
using Dralevio.Common;
using Dralevio.Common.FileSystem;
using Dralevio.Web.WebDAV;
using Dralevio.Web.WebDAV.Lock;


namespace Dralevio.Web.WebDAV
{
  /// <summary>
  /// The interface <see cref="IWebDAVServer"/> uses to acquire instances
  /// of <see cref="IFileSystem"/> and <see cref="k_LockPool"/>.
  /// </summary>
  public class k_SimpleFileSystemSource : IFileSystemSource
  {
    /// <summary>
    /// Each getter looks in the session first and falls back to the application. Each setter writes
    /// to the session when one exists and to the application otherwise. An object stored in the
    /// application serves every request whose session has no entry of its own.
    /// </summary>
    private const string FileSystemKeyName = "FileSystem";
    /// <summary>
    /// The dot prefix matters: the MULTILOCK handler skips targets whose file name starts with '.',
    /// so these bookkeeping files are never locked through it.
    /// </summary>
    private const string LockPoolFileName = ".lock";
    private const string LockPoolKeyName = "FileLockPool";
    private const string CustomConvertersFileName = ".propnamecache";
    private const string CustomConvertersKeyName = "FileCustomPropertyConverters";

    /// <summary>
    /// The one and only public instance.
    /// </summary>
    public static readonly k_SimpleFileSystemSource Default = new k_SimpleFileSystemSource();

    #region IFileSystemSource Members

    /// <summary>
    /// Creates an instance of <see cref="IFileSystem"/>.
    /// </summary>
    /// <remarks>
    /// This method is called by the default handlers each time the <see cref="IFileSystem"/> is needed.
    /// </remarks>
    public IFileSystem CreateFileSystem(HttpContext ak_Context, IEnvironmentDescription ak_Enviroment)
    {
      // A new hive is built on every call; reuse across requests depends on storing it with
      // SetFileSystem.
      return new k_LocalFileSystemHive(ak_Enviroment.AppCommonDataDirectory);
    }

    /// <summary>
    /// Finds an instance of <see cref="IFileSystem"/> in the current user session, or in the application if the session
    /// is inaccessible.
    /// </summary>
    /// <returns>
    /// Returns an instance of <see cref="IFileSystem"/> if it has been stored in the current session or
    /// application, otherwise returns null.
    /// </returns>
    public IFileSystem GetFileSystem(HttpContext ak_Context)
    {
      IFileSystem lk_FileSystem = null;
      try {
        HttpSessionState lk_Session = ak_Context.Session;
        if (lk_Session != null) {
          lk_FileSystem = (IFileSystem)lk_Session[FileSystemKeyName];
        }
      } catch {
        // Session is inaccessible. Ignore.
      }

      // Also reached when the session exists but holds no entry, so an application-wide value
      // fills in for that session.
      if (lk_FileSystem == null) {
        lk_FileSystem = (IFileSystem)ak_Context.Application[FileSystemKeyName];
      }

      return lk_FileSystem;
    }

    /// <summary>
    /// Stores the specified <see cref="IFileSystem"/> in the current user session, or in the application if the
    /// session is inaccessible.
    /// </summary>
    public void SetFileSystem(HttpContext ak_Context, IFileSystem ak_FileSystem)
    {
      try {
        HttpSessionState lk_Session = ak_Context.Session;
        if (lk_Session != null) {
          lk_Session[FileSystemKeyName] = ak_FileSystem;
          return;
        }
      } catch {
        // Session is inaccessible. Ignore.
      }

      // Only reached without a usable session; the value then serves all users.
      ak_Context.Application[FileSystemKeyName] = ak_FileSystem;
    }

    public k_LockPool CreateLockPool(HttpContext ak_Context, IFileSystem ak_FileSystem)
    {
      // Each call yields a fresh pool bound to the ".lock" file of the given file system.
      return new k_LockPool(ak_FileSystem, LockPoolFileName);
    }

    public k_LockPool GetLockPool(HttpContext ak_Context)
    {
      k_LockPool lk_LockPool = null;
      try {
        HttpSessionState lk_Session = ak_Context.Session;
        if (lk_Session != null) {
          lk_LockPool = (k_LockPool)lk_Session[LockPoolKeyName];
        }
      } catch {
        // Session is inaccessible. Ignore.
      }

      if (lk_LockPool == null) {
        lk_LockPool = (k_LockPool)ak_Context.Application[LockPoolKeyName];
      }

      return lk_LockPool;
    }

    public void SetLockPool(HttpContext ak_Context, k_LockPool ak_LockPool)
    {
      try {
        HttpSessionState lk_Session = ak_Context.Session;
        if (lk_Session != null) {
          lk_Session[LockPoolKeyName] = ak_LockPool;
          return;
        }
      } catch {
        // Session is inaccessible. Ignore.
      }

      ak_Context.Application[LockPoolKeyName] = ak_LockPool;
    }

    public CustomPropertyConverterCache CreateCustomConverters(HttpContext ak_Context, IFileSystem ak_FileSystem)
    {
      return new CustomPropertyConverterCache(ak_FileSystem, CustomConvertersFileName);
    }

    public CustomPropertyConverterCache GetCustomConverters(HttpContext ak_Context)
    {
      CustomPropertyConverterCache lk_Converters = null;
      try {
        HttpSessionState lk_Session = ak_Context.Session;
        if (lk_Session != null) {
          lk_Converters = (CustomPropertyConverterCache)lk_Session[CustomConvertersKeyName];
        }
      } catch {
        // Session is inaccessible. Ignore.
      }

      if (lk_Converters == null) {
        lk_Converters = (CustomPropertyConverterCache)ak_Context.Application[CustomConvertersKeyName];
      }

      return lk_Converters;
    }

    public void SetCustomConverters(HttpContext ak_Context, CustomPropertyConverterCache ak_Converters)
    {
      try {
        HttpSessionState lk_Session = ak_Context.Session;
        if (lk_Session != null) {
          lk_Session[CustomConvertersKeyName] = ak_Converters;
          return;
        }
      } catch {
        // Session is inaccessible. Ignore.
      }

      ak_Context.Application[CustomConvertersKeyName] = ak_Converters;
    }

    #endregion
  }
}
