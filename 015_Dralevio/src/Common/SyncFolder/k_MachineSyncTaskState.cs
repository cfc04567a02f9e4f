using System;
using System.Runtime.Serialization;

namespace Dralevio.Longinus.Common.SyncFolder
{
	/// <summary>How far the synchronisation of a folder to this machine has come.</summary>
	[Serializable]
	[DataContract]
	public class k_MachineSyncTaskState
	{
		[DataMember]
		public DateTime LastStepChangeTimeUtc { get; set; }
		[DataMember]
		public bool IsSynchronized { get; set; }
	}
}
