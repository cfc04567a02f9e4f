/*
 * Static helpers for URL paths in the running web application. Combine joins a base path and a
 * relative path, expanding a leading '~' to the application's virtual path. Reduce then resolves
 * '.' and '..' segments and keeps any query string as it is.
 */
using System;
using System.Collections;
using System.Text;
using System.Web;

namespace Dralevio.Web
{

	public class k_UrlPath
	{
		public		k_UrlPath()	{	}

		public	static	string		ApplicationPath
		{
			get
			{
				// Request authority plus the application path without slashes: authority h:81 with
				// application /app gives "h:81/app", and a root application gives just "h:81".
				string ls_Path = HttpRuntime.AppDomainAppVirtualPath.Trim('/');
				string ls_Machine = HttpContext.Current.Request.Url.Authority.Trim('/');

				return ls_Path.Length > 0
					 ? ls_Machine + '/' + ls_Path
					 : ls_Machine;
			}
		}

		public	static	bool	IsRooted(string as_Path)
		{
			return as_Path != null && as_Path.Length > 0 && as_Path[0] == '/';
		}

		public	static	string	AddSlash(string as_Path)
		{
			return as_Path.Length > 0 && as_Path[as_Path.Length-1] != '/'
				 ? as_Path + '/'
				 : as_Path;
		}

		public	static	string	AddParam(string as_Path, string as_Name, string as_Value)
		{
			// Name and value are appended as given, without encoding.
			return as_Path + (as_Path.IndexOf("?") >= 0 ? "&" : "?")
						   + as_Name + "=" + as_Value;
		}

		public	static	string	Combine(string as_BasePath, string as_Relative)
		{
			// A path that starts with '/' ignores the base.
			if (IsRooted(as_Relative))
			{
				if (as_Relative == null || as_Relative.Length == 0)
					return string.Empty;

				return Reduce(as_Relative);
			}

			if (as_Relative.Length == 1 && as_Relative[0] == '~')
			{
				return HttpRuntime.AppDomainAppVirtualPath;
			}

			string			ls_Result;
			if (as_Relative.Length >= 2 && as_Relative[0] == '~' && (as_Relative[1] == '/' || as_Relative[1] == '\\'))
			{
				// With application /app, "~/x" becomes "/app/x"; in a root application it becomes
				// "/x".
				string		ls_Path	= HttpRuntime.AppDomainAppVirtualPath;
				if (ls_Path.Length > 1)
				{
					// skip first slash in as_Relative
					ls_Result	= ls_Path + '/' + as_Relative.Substring(2);
				}
				else
				{
					ls_Result	= '/' + as_Relative.Substring(2);
				}
			}
			else
			{
				if (as_BasePath != null && as_BasePath.Length > 0)
					ls_Result = AddSlash(as_BasePath) + as_Relative;
				else
					ls_Result = as_Relative;
			}

			return Reduce(ls_Result);
		}
		
		public static string Reduce(string as_Path) 
		{
			string			ls_Query	= null;

			if (as_Path != null)
			{
				int		li_Index	= as_Path.IndexOf('?');
				if (li_Index >= 0)
				{
					ls_Query	= as_Path.Substring(li_Index);
					as_Path		= as_Path.Substring(0, li_Index);
				}
			}

			int		li_OriginalLength	= as_Path.Length;

			// Backslashes become slashes; a path without any dot is returned at this point, since
			// it cannot hold '.' or '..' segments.
			as_Path	= as_Path.Replace('\\', '/');

			int		li_FirstDot			= as_Path.IndexOf('.');

			if (li_FirstDot < 0 || as_Path.Length == 0)
				return as_Path + ls_Query;

			StringBuilder	lk_Buffer			= new StringBuilder();
			ArrayList		lk_LengthStack		= new ArrayList();
			int				li_LastSlash		= -1;
			int				li_UpperSlash		= -1;
			
			bool			lb_IsFirst			= true;

			do
			{
				// Each pass takes the segment between two slashes, including its trailing slash. A
				// repeated slash is skipped, so "a//b.htm" yields "a/b.htm".
				li_UpperSlash		= li_LastSlash;
				li_LastSlash		= as_Path.IndexOf('/', li_UpperSlash + 1);

				if (li_LastSlash < 0)
				{
					li_LastSlash	= li_OriginalLength;
				}
				else if (li_LastSlash - li_UpperSlash == 1)
				{
					if (li_UpperSlash >= 0)
						continue;
				}

				if (li_LastSlash - li_UpperSlash <= 3 &&
					li_LastSlash > 0 &&
					as_Path[li_LastSlash-1] == '.' &&
					li_UpperSlash + 1 < li_OriginalLength &&
					as_Path[li_UpperSlash + 1] == '.')
				{
					// A "." segment is dropped. A ".." segment stays literal while only dot
					// segments have been seen; otherwise it cuts the buffer back to before the
					// last kept segment, and throws when there is none left to cut.
					if (li_LastSlash - li_UpperSlash >= 3)
					{
						if (lb_IsFirst)
						{
							lk_Buffer.Append(as_Path, li_UpperSlash + 1,
								(li_LastSlash < li_OriginalLength) ? li_LastSlash - li_UpperSlash : li_OriginalLength - li_UpperSlash - 1);
						}
						else
						{
							if (lk_LengthStack.Count == 0)
								throw new Exception("try to leave root dir");

							lk_Buffer.Length	= (int)lk_LengthStack[lk_LengthStack.Count - 1];
							lk_LengthStack.RemoveAt(lk_LengthStack.Count - 1);
						}
					}
				}
				else
				{
					lb_IsFirst		= false;

					// Records the buffer length before each segment so that ".." can undo it.
					// Example: "/app/x/../y.aspx" gives "/app/y.aspx".
					if (li_LastSlash > 0)
						lk_LengthStack.Add(lk_Buffer.Length);

					lk_Buffer.Append(as_Path, li_UpperSlash + 1,
						(li_LastSlash < li_OriginalLength) ? li_LastSlash - li_UpperSlash : li_OriginalLength - li_UpperSlash - 1);
				}

			}
			while (li_LastSlash < li_OriginalLength);

			return lk_Buffer.ToString() + ls_Query;
		}
	}


}
