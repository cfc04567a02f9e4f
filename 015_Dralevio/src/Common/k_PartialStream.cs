using System;
using System.IO;


namespace Dralevio.Common
{
	/// <summary>
	/// Represents part of the stream.
	/// </summary>
	/// <remarks>
	/// Unlike k_StreamWrapper, this class doesn't restrict
	/// readability/writability, seeking, and flushing of the base stream.
	/// On the contrary, it uses all of these capabilities which the base
	/// stream has.
	/// Because many methods of Stream class are virtual, not all
	/// limitations are imposed on the stream.
	/// The base stream must support seek operations.
	/// </remarks>
	public class k_PartialStream : Stream
	{
		readonly Stream mk_BaseStream;
		readonly bool mb_OwnStream;

		readonly long ml_Offset;
		/// <summary>
		/// This is not readonly because SetLength changes it.
		/// </summary>
		long ml_Count;


		/// <summary>
		/// Constructs new <b>k_PartialStream</b> instance with
		/// specified offset, size and attributes.
		/// </summary>
		/// <param name="ak_BaseStream">
		/// Underlying stream.
		/// </param>
		/// <param name="al_Offset">
		/// Offset to start reading/writing. Cannot be negative.
		/// </param>
		/// <param name="al_Count">
		/// Number of bytes available from the stream for reading/writing
		/// starting from <i>offset</i>.
		/// <i>Count</i> cannot be greater then
		/// <i>baseStream.Length - offset</i>. In particular, it cannot be
		/// negative.
		/// </param>
		public k_PartialStream(Stream ak_BaseStream, long al_Offset, long al_Count)
		{
			if (al_Offset < 0)
				throw new ArgumentOutOfRangeException("al_Offset", "Negative offset is not allowed");

			// Length is read before the CanSeek check; a stream that cannot seek may throw here
			// first.
			if (al_Offset + al_Count > ak_BaseStream.Length)
				throw new ArgumentOutOfRangeException("al_Offset + al_Count exceeds base stream length.");

			if (!ak_BaseStream.CanSeek)
				throw new ArgumentException("Base stream must support seeking.", "ak_BaseStream");

			mk_BaseStream = ak_BaseStream;
			ml_Count = al_Count;
			ml_Offset = al_Offset;

			// Places the base stream at the start of this view, so Position starts at 0.
			if (mk_BaseStream.Position != ml_Offset)
				mk_BaseStream.Position = ml_Offset;
		}


		/// <summary>
		/// Constructs new <b>k_PartialStream</b> instance with
		/// specified offset, size and attributes.
		/// </summary>
		/// <param name="ak_BaseStream">
		/// Underlying stream.
		/// </param>
		/// <param name="al_Offset">
		/// Offset to start reading/writing. Cannot be negative.
		/// </param>
		/// <param name="al_Count">
		/// Number of bytes available from the stream for reading/writing
		/// starting from <i>offset</i>.
		/// <i>Count</i> cannot be greater then
		/// <i>baseStream.Length - offset</i>. In particular, it cannot be
		/// negative.
		/// </param>
		/// <param name="ab_OwnStream">
		/// If set to <b>True</b> this object will close the underlying
		/// stream once it is closed.
		/// </param>
		public k_PartialStream(Stream ak_BaseStream, long al_Offset,
			long al_Count, bool ab_OwnStream)
			: this(ak_BaseStream, al_Offset, al_Count)
		{
			// Set after the chained constructor, so the base stream has been checked and
			// positioned already.
			mb_OwnStream = ab_OwnStream;
		}


		/// <summary>
		/// When overridden in a derived class, gets a value indicating
		/// whether the current stream supports reading.
		/// </summary>
		public override bool CanRead
		{
			get { return mk_BaseStream.CanRead; }
		}


		/// <summary>
		/// When overridden in a derived class, gets a value indicating
		/// whether the current stream supports seeking.
		/// </summary>
		public override bool CanSeek
		{
			get { return mk_BaseStream.CanSeek; }
		}


		/// <summary>
		/// When overridden in a derived class, gets a value indicating
		/// whether the current stream supports writing.
		/// </summary>
		public override bool CanWrite
		{
			get { return mk_BaseStream.CanWrite; }
		}


		/// <summary>
		/// When overridden in a derived class, clears all buffers for
		/// this stream and causes any buffered data to be written to the
		/// underlying device.
		/// </summary>
		public override void Flush()
		{
			mk_BaseStream.Flush();
		}


		/// <summary>
		/// CLoses the stream and, if neccessary, the base one.
		/// </summary>
		public override void Close()
		{
			if (mb_OwnStream)
				mk_BaseStream.Close();

			base.Close();
		}


		/// <summary>
		/// Gets the length in bytes of the stream.
		/// </summary>
		public override long Length
		{
			get { return ml_Count; }
		}


		/// <summary>
		/// Sets the length of this stream to the given value.
		/// </summary>
		/// <param name="al_Value">
		/// Stream length.
		/// </param>
		public override void SetLength(long al_Value)
		{
			if (al_Value < 0)
				throw new ArgumentOutOfRangeException("Length must be non-negative");

			// This resizes the base stream itself, cutting or growing everything past the view's
			// start.
			mk_BaseStream.SetLength(ml_Offset + al_Value);
			ml_Count = al_Value;
		}


		/// <summary>
		/// When overridden in a derived class, &quot;gets or sets&quot;
		/// the position within the current stream.
		/// </summary>
		/// <remarks>
		/// Current stream position ranges from a stream-specific
		/// beginning to end.
		/// </remarks>
		public override long Position
		{
			// This is negative if the base stream has been moved before the view's start.
			get { return mk_BaseStream.Position - ml_Offset; }

			set
			{
				if (value < 0)
					throw new ArgumentOutOfRangeException("Non-negative number required.");

				// There is no upper bound here; a position past Length is allowed, and Read then
				// returns 0.
				mk_BaseStream.Position = ml_Offset + value;
			}
		}


		/// <summary>
		/// When overridden in a derived class, sets the position within
		/// the current stream.
		/// </summary>
		/// <param name="al_Offset">
		/// Byte offset relative to the origin parameter.
		/// </param>
		/// <param name="ae_Origin">
		/// Represents the reference point used to obtain the new
		/// position.
		/// </param>
		/// <returns>
		/// The new position within current stream.
		/// </returns>
		public override long Seek(long al_Offset, SeekOrigin ae_Origin)
		{
			switch (ae_Origin)
			{
			case SeekOrigin.Begin:
				if (al_Offset < 0)
					throw new IOException("An attempt was made to move the position before the beginning of the stream.");

				// The base stream's result is shifted back into view coordinates.
				return mk_BaseStream.Seek(ml_Offset + al_Offset, SeekOrigin.Begin) - ml_Offset;

			case SeekOrigin.Current:
				return Seek(al_Offset + Position, SeekOrigin.Begin);

			case SeekOrigin.End:
				// Counts from the view's end, not the end of the base stream.
				return Seek(al_Offset + ml_Count, SeekOrigin.Begin);

			default:
				throw new ArgumentException("Unknown SeekOrigin");
			}
		}


		/// <summary>
		/// When overridden in a derived class, reads a sequence of bytes
		/// from the current stream and advances the position within the
		/// stream by the number of bytes read.
		/// </summary>
		/// <remarks>
		/// This class doesn't read more than specified count bytes of
		/// data.
		/// </remarks>
		public override int Read(byte[] ak_Buffer, int ai_Offset, int ai_Count)
		{
			// The count is clipped so reads never go past the view's end. For example, at Position
			// 90 of 100, a 50-byte request reads 10.
			if (Position + ai_Count > ml_Count)
			{
				ai_Count = (int) (ml_Count - Position);
				if (ai_Count < 0)
					ai_Count = 0;
			}

			return mk_BaseStream.Read(ak_Buffer, ai_Offset, ai_Count);
		}


		/// <summary>
		/// When overridden in a derived class, writes a sequence of
		/// bytes to the current stream and advances the current position
		/// within this stream by the number of bytes written.
		/// </summary>
		/// <remarks>
		/// This class doesn't write more than specified count bytes of
		/// data.
		/// </remarks>
		public override void Write(byte[] ak_Buffer, int ai_Offset, int ai_Count)
		{
			if (ai_Offset < 0)
				throw new ArgumentOutOfRangeException("ai_Offset", "Offset out of range.");

			// The write is clipped to the view's end, but the caller is not told that fewer bytes
			// were written.
			if (Position + ai_Count > ml_Count)
				ai_Count = (int) (ml_Count - Position);

			mk_BaseStream.Write(ak_Buffer, ai_Offset, ai_Count);
		}
	}
}
