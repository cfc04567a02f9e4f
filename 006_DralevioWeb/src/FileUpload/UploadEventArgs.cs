using System;
using System.Linq;
using System.Web;

namespace Dralevio.Web.FileUpload
{
	/// <summary>
	/// Delegate for ContentReceived event.
	/// </summary>
	/// <param name="ak_Context">Current HttpContext.</param>
	/// <param name="al_ContentLength">Content length of received POST message.</param>
	/// <param name="as_ContentType">Content type of received POST message.</param>
    public delegate void					ContentReceivedEventHandler(HttpContext ak_Context, long al_ContentLength, string as_ContentType);
	/// <summary>
	/// Delegate for Upload event.
	/// </summary>
	/// <param name="ak_UploadState">k_UploadStateInfo of current file being uploaded.</param>
    public delegate void					UploadEventHandler(k_UploadStateInfo ak_UploadState);
	/// <summary>
	/// Delegate for UploadChunk event.
	/// </summary>
	/// <param name="ak_UploadState">k_UploadStateInfo of current file being uploaded.</param>
	/// <param name="ak_Bytes">Buffer with received chunk.</param>
	/// <param name="ai_Pos">Position in buffer to start reading data from.</param>
	/// <param name="ai_Count">Number of bytes to read starting at ai_Pos.</param>
    public delegate void					UploadChunkEventHandler(k_UploadStateInfo ak_UploadState, byte[] ak_Bytes, int ai_Pos, int ai_Count);
}
