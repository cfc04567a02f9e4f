/*
 * Supplies PagingCtrl's four captions from the string table instead of the built-in English text.
 */
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

using Dralevio.Collections;
using Dralevio.Common.Text;

namespace Dralevio.Web.Controls
{
	[ToolboxData("<{0}:Paging runat=server></{0}:Paging>")]
	public class Paging : PagingCtrl
	{
		private int[] mk_StringIds;

		public Paging( IStringTable ak_StringTable )
			: base(ak_StringTable)
		{
			// Positions follow the base class's caption indices: 0 page-count format, 1 previous,
			// 2 next, 3 last.
			mk_StringIds = new int[] { -977, -978, -979, -980 };
		}

		protected override string LoadString( int ai_Index )
		{
			return mk_StringTable.Load(mk_StringIds[ai_Index]);
		}
	}
}
