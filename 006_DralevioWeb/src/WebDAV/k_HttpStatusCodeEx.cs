namespace Dralevio.Web.WebDAV
{
	/// <summary>
	/// WebDAV status codes that System.Net.HttpStatusCode lacks.
	/// </summary>
	public static class k_HttpStatusCodeEx
	{
		public const int MultiStatus = 207;
	}
}
