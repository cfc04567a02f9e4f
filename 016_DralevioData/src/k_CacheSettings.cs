using System;

namespace Dralevio.Data
{
	/// <summary>
	/// Kinds of change that a record change server passes to its sinks.
	/// </summary>
	public enum e_ChangeType
	{
		RecordChanged,
		RecordInserted,
		RecordDeleted,
		TableChanged,
	}

	/// <summary>
	/// Receives the changes of records, fired by k_RecordChangeServer.
	/// </summary>
	public interface IRecordChangeSink
	{
		void OnRecordChanged(IRecordChangeSink ak_Source, e_ChangeType ae_ChangeType, int ai_Idx, string as_TableName);
		void ClearCache();
	}

	/// <summary>
	/// How the records of one table are cached (see k_SchemaCache.AddCacheSettings).
	/// </summary>
	public class k_CacheSettings
	{
		public static readonly TimeSpan DefaultMaxRecordAge = TimeSpan.FromMinutes(10);
		public const int DefaultMaxRecordCount = 10240;

		public readonly bool Enabled;
		public readonly TimeSpan MaxRecordAge;
		public readonly int MaxRecordCount;

		public k_CacheSettings(bool ab_Enabled)
		{
			Enabled = ab_Enabled;
			MaxRecordAge = DefaultMaxRecordAge;
			MaxRecordCount = DefaultMaxRecordCount;
		}

		public k_CacheSettings(TimeSpan ar_MaxRecordAge, int ai_MaxRecordCount)
		{
			Enabled = true;
			MaxRecordAge = ar_MaxRecordAge;
			MaxRecordCount = ai_MaxRecordCount;
		}
	}
}
