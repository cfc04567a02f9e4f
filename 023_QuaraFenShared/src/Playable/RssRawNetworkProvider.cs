/*
 * Fetches a feed over HTTP asynchronously, buffers the response in memory, then decodes it to text
 * and passes the text to a callback. A charset in the Content-Type header is used when it names a
 * known encoding. Otherwise the body is read as UTF-8 and, if its XML declaration names an
 * encoding, decoded again with that one. Any exception while reading or decoding the response goes
 * to the error callback when one is given.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using QuaraFen.Shared.Logger;
namespace QuaraFen.Shared.Playable
{
	public class RssRawNetworkProvider : RssRawProvider
	{
		[Log]
		public RssRawNetworkProvider(Uri sourceUri) : base(sourceUri) { }
		public override void BeginGetData(Action<string> contentUpdated, Action<Exception> error)
		{
			var request = (HttpWebRequest)WebRequest.Create(SourceUri);
			request.Method = "GET";
			request.BeginGetResponse(result =>
			{
				try
				{
					WebResponse response = request.EndGetResponse(result);
					// A seekable in-memory copy lets HandleResponse rewind and decode the same
					// bytes a second time.
					var copyStream = new MemoryStream();
					using (Stream responseStream = response.GetResponseStream())
					{
						responseStream.CopyTo(copyStream);
						copyStream.Position = 0;
					}
					HandleResponse(contentUpdated, (response as HttpWebResponse).ContentType, copyStream);
				}
				catch (Exception ex)
				{
					if (error != null) error(ex);
				}
			}, null);
		}
		private void HandleResponse(Action<string> contentUpdated, string contentType, Stream stream)
		{
			Encoding encoding = ExtractEncoding(contentType);
			bool fallback = encoding == null;
			string data = ExtractText(stream, fallback ? Encoding.UTF8 : encoding);
			if (fallback)
			{
				// Example: for <?xml version="1.0" encoding="iso-8859-1"?>, the text between the
				// double quotes after "encoding" is taken, as long as the closing quote comes
				// before ?>.
				int xmlStart = data.IndexOf("<?");
				int xmlEnd = data.IndexOf("?>");
				int encodingIndex = xmlStart >= 0 ? data.IndexOf("encoding", xmlStart) : -1;
				int startQuoteIndex = encodingIndex >= 0 ? data.IndexOf("\"", encodingIndex) : -1;
				int endQuoteIndex = startQuoteIndex >= 0 ? data.IndexOf("\"", startQuoteIndex + 1) : -1;
				if (endQuoteIndex >= 0 && endQuoteIndex < xmlEnd)
				{
					string encodingContent = data.Substring(startQuoteIndex + 1, endQuoteIndex - startQuoteIndex - 1);
					stream.Position = 0;
					// An unknown name makes GetEncoding throw, which reaches the error callback in
					// BeginGetData.
					data = ExtractText(stream, Encoding.GetEncoding(encodingContent));
				}
			}
			contentUpdated(data);
		}
		internal static string ExtractText(Stream stream, Encoding encoding)
		{
			var r = new BinaryReader(stream);
			byte[] allBytes = r.ReadBytes((int)stream.Length);
			// A UTF-8 byte-order mark is stripped only when decoding as UTF-8, so it does not show
			// up as a leading character.
			if (encoding == Encoding.UTF8 && allBytes.Length >= 3 && allBytes[0] == 0xEF && allBytes[1] == 0xBB && allBytes[2] == 0xBF)
			{
				allBytes = allBytes.Skip(3).ToArray();
			}
			return encoding.GetString(allBytes, 0, allBytes.Length);
		}

		private Encoding ExtractEncoding(string contentType)
		{
			string key = "charset=";
			int charsetIndex = contentType.IndexOf(key);
			Encoding encoding = null;
			// The key must have text before it, as in "text/xml; charset=utf-8"; everything after
			// the key, trimmed, is taken as the encoding name.
			if (charsetIndex > 0)
			{
				string encodingIdentifier = contentType.Substring(charsetIndex + key.Length);
				encodingIdentifier = encodingIdentifier.Trim();
				try
				{
					// An unrecognised name leaves the result null, which sends HandleResponse down
					// the fallback path.
					encoding = Encoding.GetEncoding(encodingIdentifier);
				}
				catch (ArgumentException) { }
			}
			return encoding;
		}
	}
}
