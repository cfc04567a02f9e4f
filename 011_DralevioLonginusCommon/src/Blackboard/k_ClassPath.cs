namespace Dralevio.Longinus.Common.Blackboard
{
	/// <summary>
	/// Blackboard keys named after classes under this namespace: CtS (client to server) and StC
	/// (server to client). FN is the key of T itself, e.g. "StC.MachineInfo.Name"; FP is the
	/// prefix of the keys under T, e.g. "CtS.ContentManagement.FolderSync." + "Broadcast_7".
	/// </summary>
	public static class k_ClassPath<T>
	{
		public static readonly string FN = typeof(T).FullName.Substring(typeof(k_ClassPath<>).Namespace.Length + 1).Replace('+', '.');
		public static readonly string FP = FN + ".";
	}

	namespace StC
	{
		public static class MachineInfo
		{
			/// <summary>The machine's name on the server.</summary>
			public class Name { }
		}

		public static class TeamInfo
		{
			/// <summary>The name of the server team the machine belongs to.</summary>
			public class Name { }
		}

		namespace QuaraFen.Broadcast
		{
			/// <summary>The server's play-status command for the player.</summary>
			public class Status { }
		}
	}

	namespace CtS.ContentManagement
	{
		/// <summary>The folder the synchronised content is kept in.</summary>
		public class SyncRootFolder { }

		/// <summary>The state of each synchronised folder (a k_MachineSyncTaskState), by folder name.</summary>
		public class FolderSync { }
	}

	namespace CtS.QuaraFen.Broadcast
	{
		/// <summary>The player's broadcast errors, by key.</summary>
		public class Errors { }
	}
}
