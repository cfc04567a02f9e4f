/*
 * Describes one piece of content split into fixed-size blocks. It keeps a hash for each block and
 * an overall checksum computed over the block hashes laid end to end, plus an optional local file
 * and a map of which blocks that file already holds correctly. Instances come from XML
 * deserialization, from stored values, or from hashing an existing file; the file-hashing path
 * fills both checksum fields and marks every block complete. CreateFile or AssignFile attaches a
 * file and builds the block map, and ReleaseFile detaches it. IsAssigned enforces that order, so
 * attaching a second time without a release throws. The static helpers do the block counting and
 * hashing for both paths.
 */
using System;
using System.IO;
using System.Xml.Serialization;
using System.Security.Cryptography;

using Dralevio.Collections.Specialized;
using Dralevio.Common;

namespace Dralevio.Longinus.Common.ContentManagement
{
	/// <summary>
	/// Only the read/write properties marked XmlElement round-trip through XmlSerializer. FilePath
	/// and CompletedBlocks are get-only and BlockCount is ignored, so the file binding never
	/// appears in the XML.
	/// </summary>
	[XmlRoot("ContentInfo")]
	public class k_ContentInfo : IContentInfo, IEquatable<IContentInfo>
	{
		/// <summary>
		/// -1 marks an instance built without an explicit id; the field is internal so other
		/// classes in this assembly can set it.
		/// </summary>
		internal int mi_Id = -1;
		string ms_Ri;
		long ml_Size;
		uint mui_BlockSize;
		/// <summary>
		/// Cached result of CalculateBlockCount; zero means not yet computed, and the Size and
		/// BlockSize setters reset it to zero.
		/// </summary>
		int mi_BlockCount;

		e_ChecksumType me_BlockChecksumType;
		/// <summary>
		/// Block hashes stored end to end, each ChecksumSizeBytes(BlockChecksumType) long, so block
		/// i starts at i times the hash length.
		/// </summary>
		byte[] mk_BlockChecksums;
		e_ChecksumType me_ChecksumType;
		byte[] mk_Checksum;

		string ms_FilePath;
		/// <summary>
		/// Null until a file is created, assigned or hashed; its presence alone makes IsAssigned
		/// true even when no path is stored.
		/// </summary>
		k_BitSet mk_CompletedBlocks;

		/// <summary>
		/// Required by XmlSerializer, which then fills the fields through the property setters.
		/// </summary>
		public k_ContentInfo()
		{
		}

		public k_ContentInfo(
			string as_Ri, 
			long al_Size, uint aui_BlockSize, e_ChecksumType ae_BlockChecksumType, byte[] ak_BlockChecksums,
			 e_ChecksumType ae_ChecksumType, byte[] ak_Checksum, 
			string as_FilePath, byte[] ak_CompletedBlockBytes)
			:this(-1, as_Ri, al_Size, aui_BlockSize, ae_BlockChecksumType, ak_BlockChecksums, ae_ChecksumType, ak_Checksum, as_FilePath, ak_CompletedBlockBytes)
		{ }
		public k_ContentInfo(int ai_Id,
			string as_Ri,
			long al_Size, uint aui_BlockSize, e_ChecksumType ae_BlockChecksumType, byte[] ak_BlockChecksums,
			 e_ChecksumType ae_ChecksumType, byte[] ak_Checksum,
			string as_FilePath, byte[] ak_CompletedBlockBytes)
		{
			if (as_Ri == null)
			{
				throw new ArgumentNullException("as_Ri");
			}
			if (ak_BlockChecksums == null)
			{
				throw new ArgumentNullException("ak_BlockChecksums");
			}
			if (ak_Checksum == null)
			{
				throw new ArgumentNullException("ak_Checksum");
			}

			mi_Id = ai_Id;
			ms_Ri = as_Ri;
			ml_Size = al_Size;
			mui_BlockSize = aui_BlockSize;
			me_BlockChecksumType = ae_BlockChecksumType;
			mk_BlockChecksums = ak_BlockChecksums;
			me_ChecksumType = ae_ChecksumType;
			mk_Checksum = ak_Checksum;
			ms_FilePath = as_FilePath;
			// The block map bytes are optional. When given, they are read with a block count
			// derived from the size and block size assigned just above, so those assignments must
			// come first.
			if (ak_CompletedBlockBytes != null)
			{
				mk_CompletedBlocks = new k_BitSet(ak_CompletedBlockBytes, BlockCount);
			}
		}

		/// <summary>
		/// Hashes an existing file with SHA-256 per block and SHA-512 over the joined block hashes,
		/// then marks every block complete because the file itself is the content.
		/// </summary>
		public k_ContentInfo(string as_Ri, string as_FilePath, uint aui_BlockSize)
		{
			if (as_Ri == null)
			{
				throw new ArgumentNullException("as_Ri");
			}
			if (as_FilePath == null)
			{
				throw new ArgumentNullException("as_FilePath");
			}

			mi_Id = -1;
			ms_Ri = as_Ri;
			mui_BlockSize = aui_BlockSize;
			me_BlockChecksumType = e_ChecksumType.k_Sha256;
			me_ChecksumType = e_ChecksumType.k_Sha512;
			using (FileStream lk_FileStream = File.OpenRead(as_FilePath))
			{
				ml_Size = lk_FileStream.Length;

				mk_BlockChecksums = CalculateBlockChecksums(lk_FileStream, CreateHashAlgorithm(me_BlockChecksumType), mui_BlockSize, BlockCount);

				// The overall checksum covers the block hash array, not the file bytes; e.g. three
				// SHA-256 blocks give a 96-byte input.
				mk_Checksum = CreateHashAlgorithm(me_ChecksumType).ComputeHash(mk_BlockChecksums);
			}
			ms_FilePath = as_FilePath;
			// mi_BlockCount was filled by the BlockCount read above when the size is non-zero, and
			// stays zero for an empty file.
			mk_CompletedBlocks = new k_BitSet(mi_BlockCount, true);
		}

		[XmlElement("Ri")]
		public string Ri
		{
			get { return ms_Ri; }
			set { ms_Ri = value; }
		}

		[XmlElement("Size")]
		public long Size
		{
			get { return ml_Size; }
			set {
				ml_Size = value;
				mi_BlockCount = 0;
			}
		}

		[XmlElement("BlockSize")]
		public uint BlockSize
		{
			get { return mui_BlockSize; }
			set {
				mui_BlockSize = value;
				mi_BlockCount = 0;
			}
		}

		[XmlIgnore]
		public int BlockCount
		{
			get
			{
				// Computed lazily so deserialization can set Size and BlockSize in either order; a
				// zero size or block size leaves the count at zero.
				if (mi_BlockCount == 0 && ml_Size != 0 && mui_BlockSize != 0)
				{
					mi_BlockCount = CalculateBlockCount(ml_Size, mui_BlockSize);
				}
				return mi_BlockCount;
			}
		}

		[XmlElement("BlockChecksumType")]
		public e_ChecksumType BlockChecksumType
		{
			get { return me_BlockChecksumType; }
			set { me_BlockChecksumType = value; }
		}

		[XmlElement("BlockChecksums")]
		public byte[] BlockChecksums
		{
			get { return mk_BlockChecksums; }
			set { mk_BlockChecksums = value; }
		}

		[XmlElement("ChecksumType")]
		public e_ChecksumType ChecksumType
		{
			get { return me_ChecksumType; }
			set { me_ChecksumType = value; }
		}

		[XmlElement("Checksum")]
		public byte[] Checksum
		{
			get { return mk_Checksum; }
			set { mk_Checksum = value; }
		}

		public string FilePath
		{
			get
			{
				// With no stored path but a block map present, the Ri itself serves as the file
				// path; with neither, the content has no file.
				if (ms_FilePath == null)
				{
					if (object.ReferenceEquals(mk_CompletedBlocks, null))
					{
						return null;
					}
					return ms_Ri;
				}
				return ms_FilePath;
			}
		}

		public k_BitSet CompletedBlocks
		{
			get { return mk_CompletedBlocks; }
		}

		public bool IsAssigned
		{
			get { return ms_FilePath != null || !object.ReferenceEquals(mk_CompletedBlocks, null); }
		}

		public long CompletedBlockCount
		{
			get { return (mk_CompletedBlocks != null) ? mk_CompletedBlocks.CountSet : -1; }
		}

		public long CompletedByteCount
		{
			get
			{
				// -1 signals that no file is attached, the same convention CompletedBlockCount
				// uses.
				if (mk_CompletedBlocks == null)
				{
					return -1;
				}
				int li_CompletedBlockCount = mk_CompletedBlocks.CountSet;
				if (li_CompletedBlockCount == 0)
				{
					return 0;
				}
				// Each complete block counts as a full block except the last, which may be short.
				// E.g. Size 10 and BlockSize 4 give three blocks; with blocks 0 and 2 set, the
				// last block is 10 - 2*4 = 2 bytes, so the result is (2-1)*4 + 2 = 6.
				bool lb_IsLastBlockSet = mk_CompletedBlocks[mk_CompletedBlocks.Length - 1];
				if (!lb_IsLastBlockSet)
				{
					return li_CompletedBlockCount * mui_BlockSize;
				}
				long ll_LastBlockSize = ml_Size - (mk_CompletedBlocks.Length - 1) * mui_BlockSize;
				return (li_CompletedBlockCount - 1) * mui_BlockSize + ll_LastBlockSize;
			}
		}

		public bool IsComplete
		{
			get
			{
				return mk_CompletedBlocks.HasAllSet;
			}
		}

		/// <summary>
		/// FileMode.CreateNew throws if the file already exists; reserving space sets the file
		/// length to Size up front.
		/// </summary>
		public void CreateFile(string as_FilePath, bool ab_SetFilePath, bool ab_ReserveSpace)
		{
			if (IsAssigned)
			{
				throw new InvalidOperationException("The file is already associated");
			}
			using (FileStream lk_FileStream = File.Open(as_FilePath, FileMode.CreateNew, FileAccess.ReadWrite, FileShare.ReadWrite))
			{
				if (ab_ReserveSpace)
				{
					lk_FileStream.SetLength(ml_Size);
				}
			}
			if (ab_SetFilePath)
			{
				ms_FilePath = as_FilePath;
			}
			// The new block map is built without the true flag the file-hashing constructor
			// passes, since the just-created file holds no verified data.
			mk_CompletedBlocks = new k_BitSet(BlockCount);
		}

		/// <summary>
		/// Attempts to open file and check its integrity
		/// </summary>
		public void AssignFile(string as_FilePath, bool ab_SetFilePath)
		{
			if (IsAssigned)
			{
				throw new InvalidOperationException("The file is already associated");
			}
			if (as_FilePath == null)
			{
				throw new ArgumentNullException("as_FilePath");
			}
			// When the path is not stored, the block map still makes the object assigned, and
			// FilePath falls back to Ri.
			if (ab_SetFilePath)
			{
				ms_FilePath = as_FilePath;
			}
			mk_CompletedBlocks = new k_BitSet(BlockCount);
			using (FileStream lk_FileStream = File.OpenRead(as_FilePath))
			{
				// A file longer than the content cannot match it. Because the block map already
				// exists, the object stays assigned with no block marked.
				if (lk_FileStream.Length > ml_Size)
				{
					return;
				}
				HashAlgorithm lk_HashAlgorithm = CreateHashAlgorithm(me_BlockChecksumType);
				int li_HashSize = lk_HashAlgorithm.HashSize >> 3;
				// Only blocks the file actually reaches are hashed. Blocks past its end stay
				// unmarked, so a shorter file keeps credit for the blocks it does hold.
				int li_BlockCount = CalculateBlockCount(lk_FileStream.Length, mui_BlockSize);
				for (int li_BlockIndex = 0; li_BlockIndex < li_BlockCount; li_BlockIndex++)
				{
					long ll_BlockSize = mui_BlockSize;
					// The final block of the content is sized from Size, not from the file length.
					if (li_BlockIndex == BlockCount - 1)
					{
						ll_BlockSize = ml_Size - li_BlockIndex * mui_BlockSize;
					}
					byte[] lk_HashValue = CalculateChecksum(lk_FileStream, lk_HashAlgorithm, li_BlockIndex * mui_BlockSize, ll_BlockSize);
					// The computed hash is compared with this block's slice of the stored hash
					// array.
					if (ArrayPartsEquals(lk_HashValue, mk_BlockChecksums, li_BlockIndex * li_HashSize))
					{
						mk_CompletedBlocks.Set(li_BlockIndex, true);
					}
				}
			}
		}

		/// <summary>
		/// Releases the file
		/// </summary>
		/// <param name="ab_DeleteFile">if true - deletes the file associated with this object, otherwise - releases it</param>
		public void ReleaseFile(bool ab_DeleteFile)
		{
			if (!IsAssigned)
			{
				return;
			}
			if (ab_DeleteFile)
			{
				// FilePath is read before the path is cleared, so the delete targets the stored
				// path or, without one, the Ri.
				File.Delete(this.FilePath);
			}
			ms_FilePath = null;
			// The block map is dropped but block hashes are kept, so IsAssigned becomes false and
			// the content can be assigned again.
			mk_CompletedBlocks = null;
		}

		/// <summary>
		/// Byte length of each checksum kind; e.g. SHA-256 gives 256 / 8 = 32.
		/// </summary>
		public static int ChecksumSizeBytes(e_ChecksumType ae_ChecksumType)
		{
			switch (ae_ChecksumType)
			{
				case e_ChecksumType.k_None:
					return 0;
				case e_ChecksumType.k_Modulo32:
					return 4;
				case e_ChecksumType.k_Crc32:
					return 4;
				case e_ChecksumType.k_Sha1:
					return 160 / 8;
				case e_ChecksumType.k_Sha256:
					return 256 / 8;
				case e_ChecksumType.k_Sha512:
					return 512 / 8;
			}
			throw new ArgumentException("Unknown checksum type.", "ae_ChecksumType");
		}

		/// <summary>
		/// Only the three SHA kinds map to an algorithm here; None, Modulo32 and Crc32 fall through
		/// to the exception.
		/// </summary>
		public static HashAlgorithm CreateHashAlgorithm(e_ChecksumType ae_ChecksumType)
		{
			switch (ae_ChecksumType)
			{
				case e_ChecksumType.k_Sha1:
					return new SHA1Managed();
				case e_ChecksumType.k_Sha256:
					return new SHA256Managed();
				case e_ChecksumType.k_Sha512:
					return new SHA512Managed();
			}
			throw new ArgumentException("Unknown checksum type.", "ae_ChecksumType");
		}

		public static byte[] CalculateChecksum(FileStream ak_FileSteam, HashAlgorithm ak_HashAlgorithm, long al_Offset, long al_Length)
		{
			// Hashes only the byte range that starts at the offset and runs for the given length,
			// read through a stream window over the file.
			using (k_PartialStream lk_PartialStream = new k_PartialStream(ak_FileSteam, al_Offset, al_Length))
			{
				return ak_HashAlgorithm.ComputeHash(lk_PartialStream);
			}
		}

		public static byte[] CalculateBlockChecksums(FileStream ak_FileSteam, HashAlgorithm ak_HashAlgorithm, uint aui_BlockSize, int ai_BlockCount)
		{
			// HashSize is in bits; shifting right by 3 converts it to bytes.
			int li_ChecksumSize = ak_HashAlgorithm.HashSize >> 3;
			byte[] lk_BlockChecksums = new byte[ai_BlockCount * li_ChecksumSize];
			for (int li_i = 0; li_i != ai_BlockCount; li_i++)
			{
				long ll_BlockSize = aui_BlockSize;
				if (li_i == ai_BlockCount - 1)
				{
					// The last block takes whatever remains; e.g. with length 10 and block size 4,
					// block 2 spans 10 - 8 = 2 bytes.
					ll_BlockSize = ak_FileSteam.Length - li_i * aui_BlockSize;
				}
				byte[] lk_BlockChecksum = CalculateChecksum(ak_FileSteam, ak_HashAlgorithm, li_i * aui_BlockSize, ll_BlockSize);
				Buffer.BlockCopy(lk_BlockChecksum, 0, lk_BlockChecksums, li_i * li_ChecksumSize, li_ChecksumSize);
			}
			return lk_BlockChecksums;
		}

		internal static int CalculateBlockCount(long al_Size, uint aui_BlockSize)
		{
			// Ceiling division: 10 / 4 gives 2, and since 2*4 is 8, not 10, the count rises to 3;
			// 8 / 4 stays 2, and a zero size gives 0.
			int li_BlockCount = (int)(al_Size / aui_BlockSize);
			if (li_BlockCount * aui_BlockSize != al_Size)
			{
				++li_BlockCount;
			}
			return li_BlockCount;
		}

		private static bool ArrayPartsEquals(byte[] ak_Arr1, byte[] ak_Arr2, int ai_Arr2Index)
		{
			// Compares every byte of the first array against the second, starting at the given
			// index; the second array must hold that many bytes from there.
			for (int li_i = 0; li_i != ak_Arr1.Length; li_i++)
			{
				if (ak_Arr1[li_i] != ak_Arr2[ai_Arr2Index])
				{
					return false;
				}
				++ai_Arr2Index;
			}
			return true;
		}

		public bool Equals(IContentInfo ak_Other)
		{
			// Compares every descriptive field plus the block map and file path, with the checksum
			// arrays compared through EqualsTo.
			return Ri == ak_Other.Ri && Size == ak_Other.Size && ChecksumType == ak_Other.ChecksumType && Checksum.EqualsTo(ak_Other.Checksum) && BlockSize == ak_Other.BlockSize && BlockChecksumType == ak_Other.BlockChecksumType && BlockChecksums.EqualsTo(ak_Other.BlockChecksums) && CompletedBlocks == ak_Other.CompletedBlocks && FilePath == ak_Other.FilePath;
		}

		public override bool Equals(object ak_Object)
		{
			if (!(ak_Object is IContentInfo))
			{
				return false;
			}
			return Equals(ak_Object as IContentInfo);
		}

		public override int GetHashCode()
		{
			// Ri alone is enough for the hash code because Equals requires equal Ri.
			return Ri.GetHashCode();
		}
	}
}
