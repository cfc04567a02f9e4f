using System;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using System.Web;

namespace Dralevio.Web.FileUpload
{
	/// <summary>
	/// Parses a multipart/form-data body as it arrives. Each file part is announced to the
	/// module (UploadStarted, whose handlers open the part's OutputStream, else a file in the
	/// module's UploadStorageDirectory is made), streamed into it (UploadProgress) and closed
	/// (UploadFinished); the other parts are kept in ContentMinusFiles, the body the request
	/// goes on with.
	/// </summary>
	class k_FormStream : IDisposable
	{
		private enum e_Part { Preamble, Headers, Body, Epilogue }

		private static readonly byte[] mk_HeaderEnd = { 13, 10, 13, 10 };
		private static readonly Regex mk_FileNamePattern = new Regex("filename=\"([^\"]*)\"", RegexOptions.IgnoreCase);

		private readonly k_UploadModule mk_Module;
		private readonly string ms_Boundary;
		private readonly byte[] mk_Delimiter;
		private readonly Encoding mk_Encoding;
		private readonly long ml_ContentLength;
		private readonly string ms_Directory;
		private readonly MemoryStream mk_Content = new MemoryStream();
		private byte[] mk_Buffer = new byte[4096];
		private int mi_Length;
		private e_Part me_Part = e_Part.Preamble;
		private k_UploadStateInfo mk_Current;
		private bool mb_KeepPart;
		private bool mb_Failed;

		/// <param name="as_Boundary">The boundary with its leading "--".</param>
		public k_FormStream(k_UploadModule ak_Module, string as_Boundary, Encoding ak_Encoding, long al_ContentLength)
		{
			mk_Module = ak_Module;
			ms_Boundary = as_Boundary;
			mk_Encoding = ak_Encoding ?? Encoding.UTF8;
			ml_ContentLength = al_ContentLength;
			// Every boundary follows a line end, so one is put before the body for the first.
			mk_Delimiter = Encoding.ASCII.GetBytes("\r\n" + as_Boundary);
			Append(mk_Delimiter, 0, 2);
			string ls_Path = HttpContext.Current != null ? HttpContext.Current.Request.Path : "/";
			ms_Directory = ls_Path.Substring(0, ls_Path.LastIndexOf('/') + 1);
		}

		public bool CanWrite { get { return !mb_Failed && me_Part != e_Part.Epilogue; } }

		/// <summary>
		/// The body without its file parts.
		/// </summary>
		public byte[] ContentMinusFiles { get { return mk_Content.ToArray(); } }

		public void Write(byte[] ak_Bytes, int ai_Offset, int ai_Count)
		{
			if (!CanWrite)
				return;
			Append(ak_Bytes, ai_Offset, ai_Count);
			while (CanWrite && Step())
			{
			}
		}

		public void FailCurrentUploadStatus(Exception ak_Exception)
		{
			mb_Failed = true;
			k_UploadStateInfo lk_State = mk_Current;
			mk_Current = null;
			if (lk_State == null)
				return;
			lk_State.Fail(ak_Exception);
			mk_Module.FireUploadFinished(lk_State);
		}

		public void Dispose()
		{
			if (mk_Current != null)
				mk_Current.Dispose();
		}

		private void Append(byte[] ak_Bytes, int ai_Offset, int ai_Count)
		{
			if (mi_Length + ai_Count > mk_Buffer.Length)
				Array.Resize(ref mk_Buffer, Math.Max(mk_Buffer.Length * 2, mi_Length + ai_Count));
			Buffer.BlockCopy(ak_Bytes, ai_Offset, mk_Buffer, mi_Length, ai_Count);
			mi_Length += ai_Count;
		}

		private void Consume(int ai_Count)
		{
			Buffer.BlockCopy(mk_Buffer, ai_Count, mk_Buffer, 0, mi_Length - ai_Count);
			mi_Length -= ai_Count;
		}

		private int IndexOf(byte[] ak_Pattern)
		{
			for (int i = 0; i + ak_Pattern.Length <= mi_Length; i++)
			{
				int j = 0;
				while (j < ak_Pattern.Length && mk_Buffer[i + j] == ak_Pattern[j])
					j++;
				if (j == ak_Pattern.Length)
					return i;
			}
			return -1;
		}

		/// <summary>
		/// Where the data of the section ends: at the next boundary, or short of the bytes that
		/// may begin one, which stay in the buffer.
		/// </summary>
		private k_SectionResult FindSection()
		{
			int li_Index = IndexOf(mk_Delimiter);
			if (li_Index >= 0)
				return new k_SectionResult(li_Index, k_SectionResult.SectionAction.BoundaryReached);
			return new k_SectionResult(Math.Max(0, mi_Length - mk_Delimiter.Length + 1), k_SectionResult.SectionAction.NoBoundaryKeepBuffer);
		}

		/// <summary>
		/// Handles what the buffer holds of the current part; false when more bytes are needed.
		/// </summary>
		private bool Step()
		{
			if (me_Part == e_Part.Headers)
			{
				int li_End = IndexOf(mk_HeaderEnd);
				if (li_End < 0)
					return false;
				StartPart(li_End);
				Consume(li_End + mk_HeaderEnd.Length);
				me_Part = e_Part.Body;
				return true;
			}

			k_SectionResult lk_Section = FindSection();
			if (lk_Section.NextAction == k_SectionResult.SectionAction.NoBoundaryKeepBuffer)
			{
				Emit(lk_Section.NextOffset);
				Consume(lk_Section.NextOffset);
				return false;
			}
			// The two bytes after the boundary tell whether a part follows ("\r\n") or the body
			// ends ("--").
			int li_After = lk_Section.NextOffset + mk_Delimiter.Length;
			if (li_After + 2 > mi_Length)
			{
				Emit(lk_Section.NextOffset);
				Consume(lk_Section.NextOffset);
				return false;
			}
			Emit(lk_Section.NextOffset);
			bool lb_Last = mk_Buffer[li_After] == '-' && mk_Buffer[li_After + 1] == '-';
			Consume(li_After + 2);
			EndPart();
			me_Part = lb_Last ? e_Part.Epilogue : e_Part.Headers;
			if (lb_Last)
				WriteContent(ms_Boundary + "--\r\n");
			return true;
		}

		private void StartPart(int ai_HeaderLength)
		{
			string ls_Headers = mk_Encoding.GetString(mk_Buffer, 0, ai_HeaderLength);
			Match lk_FileName = mk_FileNamePattern.Match(ls_Headers);
			mb_KeepPart = !lk_FileName.Success;
			if (mb_KeepPart)
			{
				WriteContent(ms_Boundary + "\r\n");
				mk_Content.Write(mk_Buffer, 0, ai_HeaderLength + mk_HeaderEnd.Length);
				return;
			}

			string ls_FileName = Path.GetFileName(lk_FileName.Groups[1].Value.Replace('\\', '/'));
			k_UploadStateInfo lk_State = new k_UploadStateInfo(ms_Directory + ls_FileName, 0, ml_ContentLength);
			mk_Current = lk_State;
			try
			{
				mk_Module.FireUploadStarted(lk_State);
				if (lk_State.OutputStream == null)
					lk_State.OutputStream = File.Create(Path.Combine(mk_Module.UploadStorageDirectory, ls_FileName));
			}
			catch (Exception lk_Exception)
			{
				FailCurrentUploadStatus(lk_Exception);
			}
		}

		private void Emit(int ai_Count)
		{
			if (ai_Count == 0 || me_Part == e_Part.Preamble || me_Part == e_Part.Epilogue)
				return;
			if (mb_KeepPart)
			{
				mk_Content.Write(mk_Buffer, 0, ai_Count);
				return;
			}
			if (mk_Current == null)
				return;
			mk_Current.OutputStream.Write(mk_Buffer, 0, ai_Count);
			mk_Current.MakeProgressFromStream(false);
			mk_Module.FireUploadProgress(mk_Current, mk_Buffer, 0, ai_Count);
		}

		private void EndPart()
		{
			if (me_Part != e_Part.Body)
				return;
			if (mb_KeepPart)
			{
				WriteContent("\r\n");
				return;
			}
			k_UploadStateInfo lk_State = mk_Current;
			mk_Current = null;
			if (lk_State == null)
				return;
			lk_State.MakeProgressFromStream(true);
			mk_Module.FireUploadFinished(lk_State);
		}

		private void WriteContent(string as_Text)
		{
			byte[] lk_Bytes = Encoding.ASCII.GetBytes(as_Text);
			mk_Content.Write(lk_Bytes, 0, lk_Bytes.Length);
		}
	}
}
