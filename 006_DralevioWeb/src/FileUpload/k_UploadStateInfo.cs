/*
 * Tracks one upload's progress: position and length in k_InterlockedLong counters, a UTC change
 * time kept as ticks, and a last exception that marks failure. Counters are set directly by
 * MakeProgress or copied from an attached OutputStream, which Dispose disposes and releases.
 */
using System;
using System.IO;
using Dralevio.Common.Threading;

namespace Dralevio.Web.FileUpload {
	public class k_UploadStateInfo : IDisposable {
		public readonly string Uri;
		public readonly k_InterlockedLong Position;
		public readonly k_InterlockedLong Length;
		public Exception LastException;
		protected k_InterlockedLong ChangedDateTicks;

		public k_UploadStateInfo(string as_Uri, long al_Position, long al_Length) {
			Uri = as_Uri;
			Position = new k_InterlockedLong(al_Position);
			Length = new k_InterlockedLong(al_Length);
			ChangedDateTicks = new k_InterlockedLong(DateTime.UtcNow.Ticks);
		}

		public DateTime ChangedDate {
			get { return new DateTime((long)ChangedDateTicks, DateTimeKind.Utc); }
			// The setter assigns a new counter converted from the ticks instead of updating the
			// existing one.
			set { ChangedDateTicks = (k_InterlockedLong)value.Ticks; }
		}

		public bool IsFailed {
			get { return LastException != null; }
		}

		public bool IsCompleted {
			// A position of 100 with a length of 100 counts as completed, as does any state after
			// Fail.
			get { return Position.Value >= Length.Value || IsFailed; }
		}

		public Stream OutputStream;
		public void MakeProgress(long ai_Position, long ai_Length) {
			Position.Value = ai_Position;
			Length.Value = ai_Length;
			ChangedDate = DateTime.UtcNow;
		}

		internal void MakeProgressFromStream(bool ab_OverwriteLength) {
			if(OutputStream != null) {
				Position.Value = OutputStream.Position;
				// Length only grows from the stream unless overwriting is requested, e.g. Length
				// 500 with stream length 300 stays 500.
				if(Length.Value < OutputStream.Length || ab_OverwriteLength) { Length.Value = OutputStream.Length; }
				ChangedDate = DateTime.UtcNow;
			}
		}

		public void Fail(Exception ak_Exception) {
			LastException = ak_Exception;
		}

		#region IDisposable Members

		public void Dispose() {
			if(OutputStream != null) {
				OutputStream.Dispose();
			}
			// After this, MakeProgressFromStream does nothing and a second Dispose skips the
			// stream.
			OutputStream = null;
		}

		#endregion
	}
}
