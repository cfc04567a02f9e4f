using System;
using System.Data.Common;
using System.Linq;

namespace Dralevio.Data
{
	/// <summary>
	/// Short forms for the provider-neutral data classes.
	/// </summary>
	public static class k_DbExt
	{
		public static DbCommand CreateCommand(this DbProviderFactory ak_Factory, string as_Text)
		{
			DbCommand lk_Command = ak_Factory.CreateCommand();
			lk_Command.CommandText = as_Text;
			return lk_Command;
		}

		public static DbCommand CreateCommand(this DbConnection ak_Connection, string as_Text)
		{
			DbCommand lk_Command = ak_Connection.CreateCommand();
			lk_Command.CommandText = as_Text;
			return lk_Command;
		}

		/// <summary>
		/// An open connection; the caller disposes it.
		/// </summary>
		public static DbConnection OpenConnection(this DbProviderFactory ak_Factory, string as_ConnectionString)
		{
			DbConnection lk_Connection = ak_Factory.CreateConnection();
			lk_Connection.ConnectionString = as_ConnectionString;
			try { lk_Connection.Open(); }
			catch { lk_Connection.Dispose(); throw; }
			return lk_Connection;
		}

		/// <summary>
		/// Adds a parameter; null goes as DBNull.
		/// </summary>
		public static DbParameter AddParameter(this DbCommand ak_Command, string as_Name, object ak_Value)
		{
			DbParameter lk_Parameter = ak_Command.CreateParameter();
			lk_Parameter.ParameterName = as_Name;
			lk_Parameter.Value = ak_Value ?? DBNull.Value;
			ak_Command.Parameters.Add(lk_Parameter);
			return lk_Parameter;
		}
	}

	public static class IListExt
	{
		public static int[] ToInt32Array(Enum[] ak_Values)
		{
			return ak_Values.Select(ae_Value => Convert.ToInt32(ae_Value)).ToArray();
		}
	}
}
