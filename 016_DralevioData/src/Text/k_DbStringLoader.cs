using System;
using System.Data.SqlClient;
using Dralevio.Common.Text;

namespace Dralevio.Data.Text
{
	/// <summary>
	/// Which meta data of a translation the loader reads.
	/// </summary>
	[Flags]
	public enum k_StringMetaType
	{
		None = 0,
		Html = 1,
		Expandable = 2,
		Width = 4,
	}

	/// <summary>
	/// Loads strings from SQL Server (tblString, tblStringTranslation) through k_SqlCon. The
	/// select command has @StringIdx and @PrimaryLang and gives per row the string id first and
	/// the language, text, IsHtml, Expandable and Width as its last five columns.
	/// </summary>
	public class k_DbStringLoader : IStringLoader
	{
		protected readonly object mk_SyncRoot = new object();
		protected SqlCommand mk_SelectCommand;
		protected k_StringMetaType me_MetaType;

		public k_DbStringLoader()
			: this(k_StringMetaType.Html | k_StringMetaType.Expandable | k_StringMetaType.Width)
		{
		}

		public k_DbStringLoader(k_StringMetaType ae_MetaType)
		{
			me_MetaType = ae_MetaType;
			BuildSelectCommands();
		}

		protected virtual void BuildSelectCommands()
		{
			lock (mk_SyncRoot)
			{
				mk_SelectCommand = new SqlCommand(string.Format(
					@"SELECT s.Idx, ISNULL(t.Lcid, @PrimaryLang), t.Text, {0}, {1}, {2}
FROM tblString s LEFT JOIN 
	tblStringTranslation t ON (s.Idx = t.String_Idx AND t.PrimaryLang = @PrimaryLang)
WHERE s.Idx = @StringIdx",
					(me_MetaType & k_StringMetaType.Html) != 0 ? "ISNULL(t.IsHtml, 0)" : "0 AS IsHtml",
					(me_MetaType & k_StringMetaType.Expandable) != 0 ? "ISNULL(t.Expandable, 0)" : "0 AS Expandable",
					(me_MetaType & k_StringMetaType.Width) != 0 ? "ISNULL(t.Width, -1)" : "-1 AS Width"));
				mk_SelectCommand.Parameters.Add("@StringIdx", System.Data.SqlDbType.Int);
				mk_SelectCommand.Parameters.Add("@PrimaryLang", System.Data.SqlDbType.Int);
			}
		}

		/// <summary>
		/// The text of the row, null when it has none.
		/// </summary>
		protected virtual string CreateStringFromReader(SqlDataReader ak_Reader, out int ai_Id, out int ai_Lcid, out k_StringInfo ak_StringInfo)
		{
			int li_Last = ak_Reader.FieldCount - 1;
			ai_Id = ak_Reader.GetInt32(0);
			ai_Lcid = Convert.ToInt32(ak_Reader.GetValue(li_Last - 4));
			e_StringMetaFlags le_Flags = e_StringMetaFlags.None;
			if (Convert.ToBoolean(ak_Reader.GetValue(li_Last - 2)))
				le_Flags |= e_StringMetaFlags.Encoded;
			if (Convert.ToBoolean(ak_Reader.GetValue(li_Last - 1)))
				le_Flags |= e_StringMetaFlags.Expandable;
			ak_StringInfo = new k_StringInfo(le_Flags);
			int li_Width = Convert.ToInt32(ak_Reader.GetValue(li_Last));
			if (li_Width >= 0)
				ak_StringInfo.TryAddMetaProperty("Width", li_Width);
			return ak_Reader.IsDBNull(li_Last - 3) ? null : ak_Reader.GetString(li_Last - 3);
		}

		public bool TryLoad(int ai_Id, int[] ak_Lcids, IStringDictionary ak_Dictionary)
		{
			bool lb_Found = false;
			lock (mk_SyncRoot)
			{
				using (k_SqlCon lk_Connection = new k_SqlCon())
				{
					lk_Connection.PrepareCommand(mk_SelectCommand);
					foreach (int li_Lcid in ak_Lcids)
					{
						mk_SelectCommand.Parameters["@StringIdx"].Value = ai_Id;
						mk_SelectCommand.Parameters["@PrimaryLang"].Value = li_Lcid;
						using (SqlDataReader lk_Reader = mk_SelectCommand.ExecuteReader())
						{
							while (lk_Reader.Read())
							{
								int li_Id, li_TextLcid;
								k_StringInfo lk_Info;
								string ls_Text = CreateStringFromReader(lk_Reader, out li_Id, out li_TextLcid, out lk_Info);
								if (ls_Text == null)
									continue;
								ak_Dictionary.Add(li_Id, li_TextLcid, ls_Text);
								ak_Dictionary.AddInfo(li_Id, li_TextLcid, lk_Info);
								lb_Found = true;
							}
						}
					}
				}
			}
			return lb_Found;
		}

		/// <summary>
		/// The tables have no names of strings.
		/// </summary>
		public bool TryResolveName(string as_Name, IStringDictionary ak_Dictionary)
		{
			return false;
		}
	}
}
