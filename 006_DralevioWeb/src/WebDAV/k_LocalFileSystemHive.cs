using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Runtime.Serialization.Formatters.Binary;
using System.Web;
using Dralevio.Common.FileSystem;

namespace Dralevio.Web.WebDAV
{
	/// <summary>
	/// The files under one local directory as an IFileSystem: paths start at the root with
	/// DirectorySeparator (the platform's) between names. Properties that the disk does not keep
	/// (ids from e_FileProperty.Custom on) are kept by path in the hidden file ".properties" at
	/// the root.
	/// </summary>
	public class k_LocalFileSystemHive : IFileSystem
	{
		private const string PropertiesFileName = ".properties";
		private static readonly object mk_PropertiesLock = new object();

		private readonly string ms_RootDir;
		private readonly ConditionalWeakTable<k_FileInfo, string> mk_Paths = new ConditionalWeakTable<k_FileInfo, string>();

		public k_LocalFileSystemHive(string as_RootDir)
		{
			if (!Directory.Exists(as_RootDir))
				throw new DirectoryNotFoundException("The root directory does not exist: " + as_RootDir);
			ms_RootDir = Path.GetFullPath(as_RootDir);
		}

		public char DirectorySeparator { get { return Path.DirectorySeparatorChar; } }

		#region Paths

		public string GetFullPath(k_FileInfo ak_FileInfo)
		{
			string ls_Path;
			if (!mk_Paths.TryGetValue(ak_FileInfo, out ls_Path))
				throw new ArgumentException("The item does not come from this file system", "ak_FileInfo");
			return ls_Path;
		}

		public string GetPhysicalPath(string as_Path)
		{
			return Path.Combine(ms_RootDir, as_Path.TrimStart(DirectorySeparator));
		}

		public string GetDirectoryName(string as_Path)
		{
			string ls_Path = as_Path.TrimEnd(DirectorySeparator);
			int li_Index = ls_Path.LastIndexOf(DirectorySeparator);
			return li_Index <= 0 ? DirectorySeparator.ToString() : ls_Path.Substring(0, li_Index);
		}

		public string CombinePath(string as_Path1, string as_Path2)
		{
			return as_Path1.TrimEnd(DirectorySeparator) + DirectorySeparator + as_Path2.TrimStart(DirectorySeparator);
		}

		public bool Exists(string as_Path)
		{
			string ls_Phys = GetPhysicalPath(as_Path);
			return File.Exists(ls_Phys) || Directory.Exists(ls_Phys);
		}

		public bool FileExists(string as_Path)
		{
			return File.Exists(GetPhysicalPath(as_Path));
		}

		#endregion

		#region Properties

		public k_FileInfo Get(string as_Path)
		{
			return Get(as_Path, new r_FileProperties(e_FilePropertyMask.FileSystemMask));
		}

		public k_FileInfo Get(string as_Path, IEnumerable<e_FileProperty> ak_Properties)
		{
			if (!Exists(as_Path))
				throw new FileNotFoundException("Not found: " + as_Path, as_Path);
			k_FileInfo lk_Info = new k_FileInfo();
			mk_Paths.Add(lk_Info, as_Path);
			Refresh(lk_Info, ak_Properties);
			return lk_Info;
		}

		public bool TryGet(string as_Path, IEnumerable<e_FileProperty> ak_Properties, out k_FileInfo ak_FileInfo)
		{
			ak_FileInfo = Exists(as_Path) ? Get(as_Path, ak_Properties) : null;
			return ak_FileInfo != null;
		}

		public IEnumerable<k_FileInfo> GetChildren(string as_Path, IEnumerable<e_FileProperty> ak_Properties)
		{
			return Directory.GetFileSystemEntries(GetPhysicalPath(as_Path)).OrderBy(ls_Entry => ls_Entry, StringComparer.Ordinal)
				.Select(ls_Entry => Get(CombinePath(as_Path, Path.GetFileName(ls_Entry)), ak_Properties)).ToList();
		}

		/// <summary>
		/// Loads the properties into the item; the name and whether it is a directory always.
		/// </summary>
		public void Refresh(k_FileInfo ak_FileInfo, IEnumerable<e_FileProperty> ak_Properties)
		{
			string ls_Path = GetFullPath(ak_FileInfo);
			string ls_Phys = GetPhysicalPath(ls_Path);
			bool lb_IsDirectory = Directory.Exists(ls_Phys);
			FileSystemInfo lk_Info = lb_IsDirectory ? (FileSystemInfo)new DirectoryInfo(ls_Phys) : new FileInfo(ls_Phys);
			ak_FileInfo.Name = ls_Path.TrimEnd(DirectorySeparator).Length == 0 ? string.Empty : lk_Info.Name;
			ak_FileInfo.IsDirectory = lb_IsDirectory;
			Dictionary<e_FileProperty, string> lk_Custom = null;
			foreach (e_FileProperty le_Property in ak_Properties)
			{
				switch (le_Property)
				{
					case e_FileProperty.Attributes: ak_FileInfo.Attributes = lk_Info.Attributes; break;
					case e_FileProperty.IsHidden: ak_FileInfo.Attributes = lk_Info.Attributes; break;
					case e_FileProperty.ReadOnly: ak_FileInfo.Attributes = lk_Info.Attributes; break;
					case e_FileProperty.CreationTime: ak_FileInfo.CreationTimeUtc = lk_Info.CreationTimeUtc; break;
					case e_FileProperty.LastWriteTime: ak_FileInfo.LastWriteTimeUtc = lk_Info.LastWriteTimeUtc; break;
					case e_FileProperty.LastAccessTime: ak_FileInfo.LastAccessTimeUtc = lk_Info.LastAccessTimeUtc; break;
					case e_FileProperty.Length:
						if (!lb_IsDirectory)
							ak_FileInfo.Length = ((FileInfo)lk_Info).Length;
						break;
					case e_FileProperty.ContentType:
						if (!lb_IsDirectory)
							ak_FileInfo.ContentType = MimeMapping.GetMimeMapping(lk_Info.Name);
						break;
					default:
						string ls_Value;
						if (le_Property < e_FileProperty.Custom)
							break;
						if (lk_Custom == null)
							lk_Custom = LoadProperties().TryGetValue(ls_Path.TrimEnd(DirectorySeparator), out lk_Custom) ? lk_Custom : new Dictionary<e_FileProperty, string>();
						if (lk_Custom.TryGetValue(le_Property, out ls_Value))
							ak_FileInfo.Set(le_Property, ls_Value);
						break;
				}
			}
		}

		/// <summary>
		/// Writes attributes and times to the disk and custom properties to the property file; a
		/// custom property missing from the item is removed.
		/// </summary>
		public void Save(k_FileInfo ak_FileInfo, IEnumerable<e_FileProperty> ak_Properties)
		{
			string ls_Path = GetFullPath(ak_FileInfo);
			string ls_Phys = GetPhysicalPath(ls_Path);
			List<e_FileProperty> lk_Custom = new List<e_FileProperty>();
			foreach (e_FileProperty le_Property in ak_Properties)
			{
				switch (le_Property)
				{
					case e_FileProperty.Attributes:
					case e_FileProperty.IsHidden:
					case e_FileProperty.ReadOnly: SetAttributes(ls_Path, ak_FileInfo.Attributes); break;
					case e_FileProperty.CreationTime: File.SetCreationTimeUtc(ls_Phys, ak_FileInfo.CreationTimeUtc); break;
					case e_FileProperty.LastWriteTime: File.SetLastWriteTimeUtc(ls_Phys, ak_FileInfo.LastWriteTimeUtc); break;
					case e_FileProperty.LastAccessTime: File.SetLastAccessTimeUtc(ls_Phys, ak_FileInfo.LastAccessTimeUtc); break;
					default:
						if (le_Property >= e_FileProperty.Custom)
							lk_Custom.Add(le_Property);
						break;
				}
			}
			if (lk_Custom.Count == 0)
				return;
			lock (mk_PropertiesLock)
			{
				var lk_All = LoadProperties();
				Dictionary<e_FileProperty, string> lk_Values;
				string ls_Key = ls_Path.TrimEnd(DirectorySeparator);
				if (!lk_All.TryGetValue(ls_Key, out lk_Values))
					lk_All[ls_Key] = lk_Values = new Dictionary<e_FileProperty, string>();
				foreach (e_FileProperty le_Property in lk_Custom)
				{
					string ls_Value;
					if (ak_FileInfo.TryGet(le_Property, out ls_Value))
						lk_Values[le_Property] = ls_Value;
					else
						lk_Values.Remove(le_Property);
				}
				SaveProperties(lk_All);
			}
		}

		private Dictionary<string, Dictionary<e_FileProperty, string>> LoadProperties()
		{
			lock (mk_PropertiesLock)
			{
				string ls_File = GetPhysicalPath(PropertiesFileName);
				if (!File.Exists(ls_File))
					return new Dictionary<string, Dictionary<e_FileProperty, string>>();
				using (Stream lk_Stream = File.OpenRead(ls_File))
					return (Dictionary<string, Dictionary<e_FileProperty, string>>)new BinaryFormatter().Deserialize(lk_Stream);
			}
		}

		private void SaveProperties(Dictionary<string, Dictionary<e_FileProperty, string>> ak_All)
		{
			using (Stream lk_Stream = File.Create(GetPhysicalPath(PropertiesFileName)))
				new BinaryFormatter().Serialize(lk_Stream, ak_All);
		}

		/// <summary>
		/// Moves the custom properties of the path and everything under it to another path, or
		/// drops them for null.
		/// </summary>
		private void MoveProperties(string as_Path, string as_NewPath, bool ab_Keep)
		{
			if (!File.Exists(GetPhysicalPath(PropertiesFileName)))
				return;
			lock (mk_PropertiesLock)
			{
				var lk_All = LoadProperties();
				string ls_Path = as_Path.TrimEnd(DirectorySeparator);
				var lk_Keys = lk_All.Keys.Where(ls_Key => ls_Key == ls_Path || ls_Key.StartsWith(ls_Path + DirectorySeparator, StringComparison.Ordinal)).ToList();
				foreach (string ls_Key in lk_Keys)
				{
					if (as_NewPath != null)
						lk_All[as_NewPath.TrimEnd(DirectorySeparator) + ls_Key.Substring(ls_Path.Length)] = new Dictionary<e_FileProperty, string>(lk_All[ls_Key]);
					if (!ab_Keep)
						lk_All.Remove(ls_Key);
				}
				if (lk_Keys.Count != 0)
					SaveProperties(lk_All);
			}
		}

		#endregion

		#region Attributes

		public FileAttributes GetAttributes(string as_Path)
		{
			return File.GetAttributes(GetPhysicalPath(as_Path));
		}

		public bool TryGetAttributes(string as_Path, out FileAttributes ae_Attributes)
		{
			ae_Attributes = 0;
			if (!Exists(as_Path))
				return false;
			ae_Attributes = GetAttributes(as_Path);
			return true;
		}

		public void SetAttributes(string as_Path, FileAttributes ae_Attributes)
		{
			File.SetAttributes(GetPhysicalPath(as_Path), ae_Attributes & ~FileAttributes.Directory);
		}

		#endregion

		#region Contents

		public Stream Open(string as_Path, FileMode ae_Mode, FileAccess ae_Access, FileShare ae_Share)
		{
			return new FileStream(GetPhysicalPath(as_Path), ae_Mode, ae_Access, ae_Share);
		}

		public Stream OpenRead(string as_Path)
		{
			return File.OpenRead(GetPhysicalPath(as_Path));
		}

		public void CreateDirectory(string as_Path)
		{
			Directory.CreateDirectory(GetPhysicalPath(as_Path));
		}

		public void DeleteFile(string as_Path)
		{
			string ls_Phys = GetPhysicalPath(as_Path);
			if (!File.Exists(ls_Phys))
				throw new FileNotFoundException("Not found: " + as_Path, as_Path);
			File.Delete(ls_Phys);
			MoveProperties(as_Path, null, false);
		}

		public void DeleteDirectory(string as_Path, bool ab_Recursive)
		{
			Directory.Delete(GetPhysicalPath(as_Path), ab_Recursive);
			MoveProperties(as_Path, null, false);
		}

		public void CopyFile(string as_SourcePath, string as_DestinationPath, bool ab_Overwrite)
		{
			File.Copy(GetPhysicalPath(as_SourcePath), GetPhysicalPath(as_DestinationPath), ab_Overwrite);
			MoveProperties(as_SourcePath, as_DestinationPath, true);
		}

		public void MoveFile(string as_SourcePath, string as_DestinationPath, bool ab_Overwrite)
		{
			string ls_Destination = GetPhysicalPath(as_DestinationPath);
			if (ab_Overwrite && File.Exists(ls_Destination) && !string.Equals(as_SourcePath, as_DestinationPath, StringComparison.OrdinalIgnoreCase))
				File.Delete(ls_Destination);
			File.Move(GetPhysicalPath(as_SourcePath), ls_Destination);
			MoveProperties(as_SourcePath, as_DestinationPath, false);
		}

		public void CopyDirectory(string as_SourcePath, string as_DestinationPath, bool ab_Overwrite)
		{
			CreateDirectory(as_DestinationPath);
			foreach (k_FileInfo lk_Child in GetChildren(as_SourcePath, new e_FileProperty[0]))
			{
				string ls_Destination = CombinePath(as_DestinationPath, lk_Child.Name);
				if (lk_Child.IsDirectory)
					CopyDirectory(GetFullPath(lk_Child), ls_Destination, ab_Overwrite);
				else
					File.Copy(GetPhysicalPath(GetFullPath(lk_Child)), GetPhysicalPath(ls_Destination), ab_Overwrite);
			}
			MoveProperties(as_SourcePath, as_DestinationPath, true);
		}

		public void MoveDirectory(string as_SourcePath, string as_DestinationPath, bool ab_Overwrite)
		{
			string ls_Destination = GetPhysicalPath(as_DestinationPath);
			if (ab_Overwrite && Directory.Exists(ls_Destination))
				Directory.Delete(ls_Destination, true);
			Directory.Move(GetPhysicalPath(as_SourcePath), ls_Destination);
			MoveProperties(as_SourcePath, as_DestinationPath, false);
		}

		public long CalcDirectorySize(string as_Path)
		{
			return new DirectoryInfo(GetPhysicalPath(as_Path)).EnumerateFiles("*", SearchOption.AllDirectories).Sum(ak_File => ak_File.Length);
		}

		/// <summary>
		/// Children first, then the directory itself; an item whose pre-condition fails or throws
		/// is kept, and the error condition tells whether to go on.
		/// </summary>
		public bool TryDeleteDirectoryRecursively(string as_Path,
			Func<IFileSystem, string, IFileItem, object, bool> ak_PreCondition,
			Func<IFileSystem, string, IFileItem, object, bool> ak_PostCondition,
			Func<IFileSystem, string, IFileItem, Exception, object, bool> ak_ErrorCondition,
			object ak_Parameter)
		{
			bool lb_All = true;
			foreach (k_FileInfo lk_Child in GetChildren(as_Path, new[] { e_FileProperty.Attributes }))
			{
				string ls_Child = GetFullPath(lk_Child);
				if (lk_Child.IsDirectory)
				{
					// The failed items below were reported already.
					if (!TryDeleteDirectoryRecursively(ls_Child, ak_PreCondition, ak_PostCondition, ak_ErrorCondition, ak_Parameter))
						lb_All = false;
				}
				else if (!TryDeleteItem(ls_Child, lk_Child, ak_PreCondition, ak_PostCondition, ak_ErrorCondition, ak_Parameter, ref lb_All))
					return false;
			}
			if (!lb_All)
				return false;
			k_FileInfo lk_Self = Get(as_Path, new[] { e_FileProperty.Attributes });
			return TryDeleteItem(as_Path, lk_Self, ak_PreCondition, ak_PostCondition, ak_ErrorCondition, ak_Parameter, ref lb_All) && lb_All;
		}

		private bool TryDeleteItem(string as_Path, k_FileInfo ak_Item,
			Func<IFileSystem, string, IFileItem, object, bool> ak_PreCondition,
			Func<IFileSystem, string, IFileItem, object, bool> ak_PostCondition,
			Func<IFileSystem, string, IFileItem, Exception, object, bool> ak_ErrorCondition,
			object ak_Parameter, ref bool ab_All)
		{
			try
			{
				if (ak_PreCondition != null && !ak_PreCondition(this, as_Path, ak_Item, ak_Parameter))
				{
					ab_All = false;
					return true;
				}
				if (ak_Item.IsDirectory)
					DeleteDirectory(as_Path, false);
				else
					DeleteFile(as_Path);
				if (ak_PostCondition != null)
					ak_PostCondition(this, as_Path, ak_Item, ak_Parameter);
				return true;
			}
			catch (Exception lk_Exception)
			{
				ab_All = false;
				return ak_ErrorCondition == null || ak_ErrorCondition(this, as_Path, ak_Item, lk_Exception, ak_Parameter);
			}
		}

		#endregion

		public Image GetThumbnail(string as_Path, int ai_Width, int ai_Height)
		{
			using (Image lk_Image = Image.FromFile(GetPhysicalPath(as_Path)))
				return new Bitmap(lk_Image, ai_Width, ai_Height);
		}
	}
}
