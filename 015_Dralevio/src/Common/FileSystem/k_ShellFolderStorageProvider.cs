/*
 * Copies property values read through k_ShellFolderStorage into a k_FileInfo. The IFileSystem
 * overloads resolve the path with GetPhysicalPath and forward to the physical-path overloads. Load
 * keeps only the properties the storage supports and fills only entries the info lacks.
 */
using System.Collections.Generic;
using System.Linq;

namespace Dralevio.Common.FileSystem
{
	public class k_ShellFolderStorageProvider : IFilePropertyProvider
	{
		public void Load(k_FileInfo ak_FileInfo, IFileSystem ak_FileSystem, string as_Path, IEnumerable<e_FileProperty> ak_Properties)
		{
			Load(ak_FileInfo, ak_FileSystem.GetPhysicalPath(as_Path), ak_Properties);
		}

		public void Load(k_FileInfo ak_FileInfo, string as_PhysPath, IEnumerable<e_FileProperty> ak_Properties)
		{
			IEnumerable<e_FileProperty> lk_SupProps = ak_Properties.Where(prop => k_ShellFolderStorage.IsPropertySupported(prop));
			// Returns before opening the storage when no requested property is supported,
			// including an empty list.
			if (!lk_SupProps.Any())
				return;

			using (k_ShellFolderStorage lk_Storage = new k_ShellFolderStorage(as_PhysPath))
			{
				object lk_Value;

				foreach (var prop in lk_Storage.GetValues(lk_SupProps))
				{
					// Existing non-null values win; only missing or null entries take the value
					// from storage.
					if (!ak_FileInfo.TryGet(prop.Key, out lk_Value) || lk_Value == null)
						ak_FileInfo.Set(prop.Key, prop.Value);
				}
			}
		}

		//--------------------------------------------------------------

		public void Save(k_FileInfo ak_FileInfo, IFileSystem ak_FileSystem, string as_Path, IEnumerable<e_FileProperty> ak_Properties)
		{
			Save(ak_FileInfo, ak_FileSystem.GetPhysicalPath(as_Path), ak_Properties);
		}

		//--------------------------------------------------------------

		public void Save(k_FileInfo ak_FileInfo, string as_PhysPath, IEnumerable<e_FileProperty> ak_Properties)
		{

		}
	}
}
