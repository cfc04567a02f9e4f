/*
 * Holds URL query parameters as a name-value collection, parsed from a string and written back
 * URL-encoded. Parse drops everything up to the first '?', splits on '&' and '=', decodes each
 * part and stores it through Add, so a repeated name keeps only its last value.
 */
using System;
using System.Collections.Specialized;
using System.Text;
using System.Web;

namespace Dralevio.Web
{

	public class k_UriQuery
	{
		protected NameValueCollection	mk_Params;

		public		k_UriQuery()
		{
			mk_Params	= new NameValueCollection();
		}


		public		k_UriQuery(string as_Query)
			: this()
		{
			Parse(as_Query);
		}


		public	void	Clear()
		{
			mk_Params.Clear();
		}

		public	void	Parse(string as_Query)
		{
			Clear();

			int		li_Index	= as_Query.IndexOf('?');

			if (li_Index >= 0)
				as_Query		= as_Query.Substring(li_Index+1);

			string[]	lk_Params	= as_Query.Split('&');

			string[]	lk_NameVal;
			foreach (string ls_Param in lk_Params)
			{
				if (ls_Param.Length == 0)
					continue;

				lk_NameVal	= ls_Param.Split('=');

				// A bare name is kept with an empty value; a piece with more than one '=', such as
				// "a=b=c", is dropped.
				if (lk_NameVal.Length == 1)
				{
					Add(HttpUtility.UrlDecode(lk_NameVal[0]), string.Empty);
				}
				else if (lk_NameVal.Length == 2)
				{
					Add(HttpUtility.UrlDecode(lk_NameVal[0]),
						HttpUtility.UrlDecode(lk_NameVal[1]));
				}
			}
		}


		public	void	Add(string as_Name, string as_Value)
		{
			mk_Params[as_Name]	= as_Value;
		}


		public	string	this[string as_Name]
		{
			get { return mk_Params[as_Name]; }
			set { mk_Params[as_Name]	= value; }
		}


		public	NameValueCollection		Params
		{
			get { return mk_Params; }
		}


		public override string ToString()
		{
			StringBuilder	lk_Buffer	= new StringBuilder();
			bool			lb_IsFirst	= true;
			string			ls_Val;

			foreach (string ls_Name in mk_Params)
			{
				if (lb_IsFirst)	{	lk_Buffer.Append('?');	lb_IsFirst	= false;	}
				else				lk_Buffer.Append('&');

				lk_Buffer.Append(HttpUtility.UrlEncode(ls_Name));

				ls_Val	= mk_Params[ls_Name];
				// Only a null value omits '='; an empty value gives "name=". An empty collection
				// yields an empty string.
				if (ls_Val != null)
				{
					lk_Buffer.Append('=');
					lk_Buffer.Append(HttpUtility.UrlEncode(ls_Val));
				}
			}

			return lk_Buffer.ToString();
		}
	}

}
