using System;
using System.Data.Common;
using Dralevio.Collections.Specialized;

namespace Dralevio.Longinus.Common.ContentManagement
{
	public enum e_ChecksumType
	{
		k_None,
		k_Modulo32,
		k_Crc32,
		k_Sha1,
		k_Sha256,
		k_Sha512
	}

	/// <summary>
	/// A content item: its resource identifier, size, checksums of the whole and of each block,
	/// and the file that holds it with the blocks that are already there.
	/// </summary>
	public interface IContentInfo
	{
		string Ri { get; }
		long Size { get; }
		uint BlockSize { get; }
		int BlockCount { get; }
		e_ChecksumType BlockChecksumType { get; }
		byte[] BlockChecksums { get; }
		e_ChecksumType ChecksumType { get; }
		byte[] Checksum { get; }
		string FilePath { get; }
		k_BitSet CompletedBlocks { get; }
		bool IsAssigned { get; }
		long CompletedBlockCount { get; }
		long CompletedByteCount { get; }
		bool IsComplete { get; }
		void CreateFile(string as_FilePath, bool ab_SetFilePath, bool ab_ReserveSpace);
		void AssignFile(string as_FilePath, bool ab_SetFilePath);
		void ReleaseFile(bool ab_DeleteFile);
	}

	/// <summary>
	/// Keeps content infos and their state, and the content files in a storage directory.
	/// </summary>
	public interface IContentManager : IDisposable
	{
		bool Contains(string as_Ri);
		bool TryGet(string as_Ri, out IContentInfo ak_ContentInfo);
		void Add(IContentInfo ak_ContentInfo);
		bool Remove(string as_Ri);
		void SaveState(IContentInfo ak_ContentInfo);
		IContentInfo CreateFile(string as_Ri, bool ab_ReserveSpace);
		IContentInfo AddFile(string as_Ri, string as_FilePath, uint aui_BlockSize);
		string ResolveFilePath(string as_Ri);
	}

	/// <summary>
	/// An open database connection, released when disposed.
	/// </summary>
	internal interface IDbConnectionSource : IDisposable
	{
		DbConnection Connection { get; }
	}
}
