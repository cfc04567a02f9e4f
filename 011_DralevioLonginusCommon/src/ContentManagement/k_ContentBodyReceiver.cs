/*
 * Reassembles content from a body that arrives in chunks of any size. The body is a series of
 * 4-byte block ids, each followed by that block's bytes, and it ends with the id -1. Each block is
 * written into the target stream at its id times BlockSize, so blocks can arrive in any order. A
 * full block is hashed with SHA-256 and compared with the expected checksum. BlockChangedEvent
 * reports Started when an id is read, then Completed or Failed after the check.
 */
namespace Dralevio.Longinus.Common.ContentManagement
{
	using System;
	using System.IO;
	using System.Security.Cryptography;
	using System.ServiceModel.Channels;

	using Dralevio.Common;
	using Dralevio.Collections.Specialized;

	public class k_ContentBodyReceiver
	{
		#region Delegates
		public delegate void BlockChangedDelegate(long ai_BlockId, e_BlockState ae_Result);
		#endregion Delegates

		#region Enumerations
		public enum e_BlockState
		{
			Started,
			Completed,
			Failed
		}
		#endregion Enumerations

		#region Initialization

		public k_ContentBodyReceiver(Stream ak_Stream, IContentInfo ak_ContentInfo)
		{
			mk_Stream = ak_Stream;
			mk_ContentInfo = ak_ContentInfo;
			ml_CurrentBlockId = null;
		}

		#endregion Initialization

		#region Events

		public event BlockChangedDelegate BlockChangedEvent;

		#endregion Events

		#region Fields
		private Stream mk_Stream;
		private IContentInfo mk_ContentInfo;

		/// <summary>
		/// Holds the 1 to 3 bytes of an id cut off at the end of a chunk; they are put in front of
		/// the next chunk.
		/// </summary>
		private byte[] mk_BodyCache;

		/// <summary>
		/// null while an id is expected, -1 after the terminator, otherwise the block being filled.
		/// </summary>
		private long? ml_CurrentBlockId;
		private long ml_DownloadedFromCurrent;
		#endregion Fields
		
		#region Interface

		#region Properties
		
		/// <summary>
		/// The result is 0 after the terminator and 4 while an id is awaited. Otherwise it is the
		/// rest of the block plus 4 for the next id: BlockSize 4 with 1 byte received gives 4 - 1 +
		/// 4 = 7.
		/// </summary>
		public long RemainingBodyBytes
		{
			get
			{
				if (ml_CurrentBlockId != null && ml_CurrentBlockId == -1)
					return 0;

				if (ml_CurrentBlockId == null)
					return 4;

				return CurrentBlockSize() - ml_DownloadedFromCurrent + 4;
			}
		}
		#endregion Properties

		#region Methods

		public void AppendBodyData(byte[] ak_DataChunk)
		{
			if (mk_BodyCache != null)
			{
				var lk_Buffer = new byte[mk_BodyCache.Length + ak_DataChunk.Length];
				Buffer.BlockCopy(mk_BodyCache, 0, lk_Buffer, 0, mk_BodyCache.Length);
				Buffer.BlockCopy(ak_DataChunk, 0, lk_Buffer, mk_BodyCache.Length, ak_DataChunk.Length);

				mk_BodyCache = null;
				ak_DataChunk = lk_Buffer;
			}
			long li_A = 0;

			while (li_A < ak_DataChunk.Length)
			{
				if (ml_CurrentBlockId == null && ak_DataChunk.Length - li_A < 4)
				{
					mk_BodyCache = new byte[ak_DataChunk.Length - li_A];
					Buffer.BlockCopy(ak_DataChunk, (int)li_A, mk_BodyCache, 0, mk_BodyCache.Length);
					return;
				}

				if (ml_CurrentBlockId == null)
				{
					// Read in machine byte order, like the sender's BitConverter.GetBytes. Valid
					// ids are 0 to BlockCount - 1, or -1, after which the rest of the chunk is
					// ignored.
					int li_BlockId = BitConverter.ToInt32(ak_DataChunk, (int)li_A);
					if (li_BlockId != -1 && (li_BlockId < 0 || li_BlockId >= mk_ContentInfo.BlockCount))
						throw new InvalidDataException("Invalid block id " + li_BlockId + " in content body");

					ml_CurrentBlockId = li_BlockId;
					if (ml_CurrentBlockId == -1)
						return;

					if (BlockChangedEvent != null) BlockChangedEvent(ml_CurrentBlockId ?? -1, e_BlockState.Started);

					li_A += 4;
				}

				long li_CurrentLeft = CurrentBlockSize() - ml_DownloadedFromCurrent;

				if (ak_DataChunk.LongLength - li_A < li_CurrentLeft)
				{
					// Offset is block id × BlockSize plus bytes already received: block 2,
					// BlockSize 4, 1 byte in gives 9.
					mk_Stream.Position = (ml_CurrentBlockId ?? -1) * mk_ContentInfo.BlockSize + ml_DownloadedFromCurrent;
					mk_Stream.Write(ak_DataChunk, (int)li_A, (int)(ak_DataChunk.LongLength - li_A));

					ml_DownloadedFromCurrent += ak_DataChunk.LongLength - li_A;
					li_A = ak_DataChunk.Length;
				}
				else
				{
					mk_Stream.Position = (ml_CurrentBlockId ?? -1) * mk_ContentInfo.BlockSize + ml_DownloadedFromCurrent;
					mk_Stream.Write(ak_DataChunk, (int)li_A, (int)li_CurrentLeft);

					ml_DownloadedFromCurrent += li_CurrentLeft;

					li_A += li_CurrentLeft;

					// FinishCurrentBlock reads ml_CurrentBlockId and CurrentBlockSize, so it must
					// run before they are reset.
					FinishCurrentBlock();

					ml_CurrentBlockId = null;
					ml_DownloadedFromCurrent = 0;
				}
			}
		}

		private long CurrentBlockSize()
		{
			// The last block holds Size % BlockSize bytes. Example: Size 10, BlockSize 4 gives 4,
			// 4, 2. If Size is an exact multiple the last block is a full block.
			return ml_CurrentBlockId == mk_ContentInfo.BlockCount - 1 && mk_ContentInfo.Size % mk_ContentInfo.BlockSize != 0 ? mk_ContentInfo.Size % mk_ContentInfo.BlockSize : mk_ContentInfo.BlockSize;
		}

		private void FinishCurrentBlock()
		{
			var lk_Stream = new k_PartialStream(mk_Stream, (ml_CurrentBlockId ?? -1) * mk_ContentInfo.BlockSize, CurrentBlockSize());

			var lk_Hash = new SHA256Managed();

			byte[] lk_HashResult = lk_Hash.ComputeHash( lk_Stream );

			bool lb_Equal = true;
			int li_Index = 0;
			foreach (byte b in lk_HashResult)
			{
				// Checksums sit back to back, HashSize/8 = 32 bytes each, so block 2 starts at
				// byte 64. Every byte is compared, and any mismatch marks the block Failed.
				if (b!=mk_ContentInfo.BlockChecksums[(ml_CurrentBlockId ?? -1) * (lk_Hash.HashSize/8) + li_Index])
					lb_Equal = false;
				li_Index++;
			}

			if (BlockChangedEvent != null) BlockChangedEvent(ml_CurrentBlockId ?? -1, lb_Equal ? e_BlockState.Completed : e_BlockState.Failed);
		}

		#endregion Methods

		#endregion Interface
	}
}
