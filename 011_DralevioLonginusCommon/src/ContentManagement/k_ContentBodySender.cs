/*
 * Produces the body format that k_ContentBodyReceiver parses, read from a local stream. For each
 * block whose bit is set in the block map, it emits a 4-byte id and the block's bytes, then a
 * final id -1. GetBodyData returns this in chunks of at most the requested size and tracks
 * progress through the stream position and the block index. The constructor seeks to the first
 * selected block, and BlockSendEvent fires after a block's last byte.
 */
namespace Dralevio.Longinus.Common.ContentManagement
{
	using System;
	using System.IO;
	using System.Text;
	using System.ServiceModel.Channels;
	using System.Linq;
    using Dralevio.Collections.Specialized;

	public class k_ContentBodySender
	{
		#region Delegates
		public delegate void BlockSendDelegate(long ai_BlockId);
		#endregion Delegates

		#region Initialization

		public k_ContentBodySender(Stream ak_Stream, long al_BlockSize, k_BitSet ak_BlockMap)
		{
			mk_Stream = ak_Stream;
			ml_BlockSize = al_BlockSize;
			mk_BlockMap = ak_BlockMap;
			AdvanceNextBlock();
		}
		#endregion Initialization

		#region Events

		public event BlockSendDelegate BlockSendEvent;

		#endregion Events

		#region Fields
		private k_BitSet mk_BlockMap;
		/// <summary>
		/// Equals the map length once every selected block is sent, and -1 after the terminator has
		/// been returned.
		/// </summary>
		private int mi_BlockIndex;
		private long ml_BlockEndPosition;

		private long ml_BlockSize;

		private long ml_CurrentBlockSize;

		private Stream mk_Stream;
		#endregion Fields
		
		#region Interface

		#region Properties
		
		public long RemainingBodyBytes
		{
			get
			{
				if (mi_BlockIndex == mk_BlockMap.Length) return 4;
				if (mi_BlockIndex == -1) return 0;
				return 4 + RemainingBlockBytes;
			}
		}
		#endregion Properties

		#region Methods

		/// <summary>
		/// Skips unset bits. For a set bit it computes the block's end and size, with the last
		/// block ending at the stream length, and seeks to the block's start.
		/// </summary>
		private bool AdvanceNextBlock()
		{
			while (mi_BlockIndex < mk_BlockMap.Length)
			{
				if (mk_BlockMap[mi_BlockIndex])
				{
					long ll_Position = mi_BlockIndex * ml_BlockSize;
					ml_BlockEndPosition = mi_BlockIndex != (mk_BlockMap.Length-1) ? ll_Position + ml_BlockSize : mk_Stream.Length;
					ml_CurrentBlockSize = mi_BlockIndex == (mk_BlockMap.Length - 1) ? mk_Stream.Length - ll_Position : ml_BlockSize;
					mk_Stream.Seek(ll_Position, SeekOrigin.Begin);
					return true;
				}
				mi_BlockIndex++;
			}

			return false;
		}

		/// <summary>
		/// The terminator is not counted. Example: length 10, BlockSize 4, three bits set gives 8 +
		/// 8 + (4 + 2) = 22.
		/// </summary>
		public long CalculateContentLength(long al_StreamLength)
		{
			long ll_Result = 0;

			for (int i = 0; i < mk_BlockMap.Length - 1; i++)
				if (mk_BlockMap[i])
					ll_Result += 4 + ml_BlockSize;

			if (mk_BlockMap[mk_BlockMap.Length-1])
				ll_Result += 4 + (al_StreamLength - ml_BlockSize * (mk_BlockMap.Length - 1));

			return ll_Result;
		}

		private long CurrentBlockSize
		{
			get { return ml_CurrentBlockSize; }
		}

		public byte[] GetBodyData(long al_MaxChunkSize)
		{
			if (RemainingBodyBytes == 0) return new byte[0];

			long ll_Remaining = RemainingBlockBytes;
			if (mi_BlockIndex == mk_BlockMap.Length)
			{
				mi_BlockIndex = -1;
				return BitConverter.GetBytes(mi_BlockIndex);
			}

			// At a block's start the id comes first, so when the remaining count equals BlockSize
			// the buffer gets 4 extra bytes. With BlockSize 4 and a limit of 100, that is 8 bytes.
			var lk_Data = new byte[Math.Min(ll_Remaining == ml_BlockSize ? ll_Remaining + 4 : ll_Remaining, al_MaxChunkSize)];
			
			int li_Remaining = lk_Data.Length;
			int li_Pos = 0;
			
			if (ll_Remaining == CurrentBlockSize)
			{
				Buffer.BlockCopy(BitConverter.GetBytes(mi_BlockIndex),0,lk_Data,0,4);
				li_Pos = 4;
				li_Remaining -= 4;
			}

			if (mk_Stream.Read(lk_Data, li_Pos, li_Remaining) != li_Remaining)
				throw new InvalidDataException("Invalid file data, could not read from file");

			// RemainingBlockBytes depends on the stream position, so the stream must not move
			// between calls.
			if (RemainingBlockBytes == 0)
			{
				if (BlockSendEvent != null) BlockSendEvent(mi_BlockIndex);
				mi_BlockIndex++;
				AdvanceNextBlock();
			}

			return lk_Data;
		}

		private long RemainingBlockBytes
		{
			get { return ml_BlockEndPosition - mk_Stream.Position; }
		}

		#endregion Methods

		#endregion Interface
	}
}
