/*
 * Extends the database string loader so that, while AutoGrouping is on and a web request is
 * running, each loaded string whose group index is negative gets assigned to a string group keyed
 * by the request's URL path. Turning the flag on or off rebuilds the select commands, and when it
 * is on the select text is replaced so that column 1 carries the string's group index.
 * CreateStringFromReader reads that column. For a negative value it takes the loader's lock,
 * updates the string's group by URI, inserts the group row if the update matched nothing, retries
 * the update and commits.
 */
using System;
using System.Data.SqlClient;
using System.Web;
using System.Web.Caching;
using Dralevio.Common.Text;
using Dralevio.Data;
using Dralevio.Data.Text;

namespace Dralevio.Web.Text
{
	public class k_WebStringLoader : k_DbStringLoader
	{
		#region Member Variables

		private bool mb_AutoGrouping;
		#endregion

		public bool AutoGrouping
		{
			get { return mb_AutoGrouping; }
			set
			{
				if (mb_AutoGrouping != value)
				{
					mb_AutoGrouping = value;
					// Only a real change rebuilds, so the stored select text always matches the
					// current flag.
					BuildSelectCommands();
				}
			}
		}

		protected override void BuildSelectCommands()
		{
			lock( mk_SyncRoot )
			{
				base.BuildSelectCommands();

				if( mb_AutoGrouping )
				{
					// Selects one string by @StringIdx with StringGroup_Idx in column 1. The LEFT
					// JOIN keeps the row when no primary-language translation exists, with Lcid
					// then falling back to @PrimaryLang. Each meta column is read from the
					// translation only when its flag is set in me_MetaType, otherwise a constant
					// is returned.
					mk_SelectCommand.CommandText = String.Format(
						@"SELECT s.Idx, s.StringGroup_Idx, ISNULL(t.Lcid, @PrimaryLang), t.Text, {0}, {1}, {2}
FROM tblString s LEFT JOIN 
	tblStringTranslation t ON (s.Idx = t.String_Idx AND t.PrimaryLang = @PrimaryLang)
WHERE s.Idx = @StringIdx",
							(me_MetaType & k_StringMetaType.Html) != 0 ? "ISNULL(t.IsHtml, 0)" : "0 AS IsHtml",
							(me_MetaType & k_StringMetaType.Expandable) != 0 ? "ISNULL(t.Expandable, 0)" : "0 AS Expandable",
							(me_MetaType & k_StringMetaType.Width) != 0 ? "ISNULL(t.Width, -1)" : "-1 AS Width"
							);
				}
			}
		}

		/// <summary>
		/// Returns the rows affected, which is 0 when no group with that URI exists yet.
		/// </summary>
		int SetGroupUri(int ai_StringId, string as_Uri, SqlTransaction ak_Transaction)
		{
			SqlCommand lk_Command = new SqlCommand(
				@"UPDATE tblString SET StringGroup_Idx = g.Idx FROM tblString s INNER JOIN 
	tblStringGroup g ON g.Uri = @Uri 
WHERE s.Idx = @Idx", ak_Transaction.Connection, ak_Transaction);

			lk_Command.Parameters.AddWithValue("@Idx", ai_StringId);
			lk_Command.Parameters.AddWithValue("@Uri", as_Uri);

			return lk_Command.ExecuteNonQuery();
		}

		protected override string CreateStringFromReader( SqlDataReader ak_Reader, out int ai_Id, out int ai_Lcid, out k_StringInfo ak_StringInfo )
		{
			string ls_String = base.CreateStringFromReader( ak_Reader, out ai_Id, out ai_Lcid, out ak_StringInfo );
			if( mb_AutoGrouping && ls_String != null && HttpContext.Current != null )
			{
				if( ak_Reader.GetInt32( 1 ) < 0 )
				{
					lock( mk_SyncRoot )
					{
						using( k_SqlTransaction lk_Transaction = new k_SqlTransaction() )
						{
							String ls_Uri = HttpContext.Current.Request.Url.AbsolutePath;
							// Zero rows means no matching group, so one is inserted and the update
							// is run again in the same transaction, where the new row is visible.
							if( SetGroupUri( ai_Id, ls_Uri, lk_Transaction.CurrentTransaction ) == 0 )
							{
								SqlCommand lk_Command = lk_Transaction.CreateCommand( "INSERT INTO tblStringGroup (Uri) VALUES (@Uri)" );
								lk_Command.Parameters.AddWithValue( "@Uri", ls_Uri );
								lk_Command.ExecuteNonQuery();

								// try again on same transaction
								SetGroupUri( ai_Id, ls_Uri, lk_Transaction.CurrentTransaction );
							}
							lk_Transaction.Commit();
						}
					}
				}
			}
			return ls_String;
		}
	}
}
