/*
 * Declares per-request access to three objects a WebDAV handler works with: the file system, the
 * lock pool over it, and the custom property converter cache. Each has a Create, Get and Set
 * method keyed by the HttpContext, and the lock pool and converters are created from an
 * IFileSystem, so one must be obtained first.
 */
using Dralevio.Common.FileSystem;
using System.Web;
using Dralevio.Web.WebDAV.Lock;
using Dralevio.Common;

namespace Dralevio.Web.WebDAV {
	/// <summary>
	/// Anables creating IFileSystems.
	/// </summary>
	public interface IFileSystemSource {
		IFileSystem							CreateFileSystem		(HttpContext ak_Context, IEnvironmentDescription ak_Enviroment);
		IFileSystem							GetFileSystem			(HttpContext ak_Context);
		void								SetFileSystem			(HttpContext ak_Context, IFileSystem ak_FileSystem);

		k_LockPool							CreateLockPool			(HttpContext ak_Context, IFileSystem ak_FileSystem);
		k_LockPool							GetLockPool				(HttpContext ak_Context);
		void								SetLockPool				(HttpContext ak_Context, k_LockPool ak_LockPool);

		CustomPropertyConverterCache		CreateCustomConverters	(HttpContext ak_Context, IFileSystem ak_FileSystem);
		CustomPropertyConverterCache		GetCustomConverters		(HttpContext ak_Context);
		void								SetCustomConverters		(HttpContext ak_Context, CustomPropertyConverterCache ak_Converters);
	}
}
