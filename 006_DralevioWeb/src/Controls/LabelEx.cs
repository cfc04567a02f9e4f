/*
 * Writes a string loaded by numeric id from an injected IStringTable, caching the text until
 * StringId changes or Language is set. Setting Text directly overrides the loaded string until one
 * of those happens.
 */
using System.ComponentModel;
using System.Web.UI;

using Dralevio.Common.Text;

namespace Dralevio.Web.Controls
{
	[ToolboxData("<{0}:LabelEx StringId='1' runat=server/>")]
	[DefaultProperty("StringId")]
	public class LabelEx : Control
	{
		public LabelEx( IStringTable ak_StringTable )
		{
			mk_StringTable = ak_StringTable;
			mi_Language = -1;
			mi_StringId = -1;
			mb_LanguageSet = false;
		}

		public LabelEx( IStringTable ak_StringTable, int ai_StringId )
			: this(ak_StringTable)
		{
			StringId = ai_StringId;		
		}

		public int StringId
		{
			get { return mi_StringId; }
			set
			{
				// Clearing the cache makes the next Text read or render fetch the new id.
				ms_Text = null;
				mi_StringId = value;
			}
		}

		public int Language
		{
			get { return mi_Language; }
			set
			{
				mi_Language = value;
				mb_LanguageSet = true;
				// Forces a reload even when text is cached, so a language change takes effect at
				// once.
				LoadString(true);
			}
		}

		public string Text
		{
			get
			{
				LoadString();
				return ms_Text;
			}
			set
			{
				ms_Text = value;
			}
		}

		protected void LoadString()
		{
			LoadString(false);
		}

		protected void LoadString( bool ab_Force )
		{
			// Returns early when text is cached and no reload is forced, or when no id has been
			// set (-1 from the constructor); in that case Text stays null or keeps whatever was
			// assigned.
			if ( !ab_Force && ms_Text != null || mi_StringId < 0 )
				return;

			// The table is queried with the id negated.
			if ( !mb_LanguageSet )
				ms_Text = mk_StringTable.Load(-mi_StringId);
			else
				ms_Text = mk_StringTable.Load(-mi_StringId, mi_Language);
		}

		protected override void Render( HtmlTextWriter ak_Output )
		{
			LoadString();
			ak_Output.Write(Text);
		}

		private IStringTable mk_StringTable;
		private int mi_StringId;
		private int mi_Language;
		private bool mb_LanguageSet;
		private string ms_Text;
	}
}
