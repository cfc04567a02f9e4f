/*
 * Creates a directory whose access list grants the world SID full control, inherited by its
 * subfolders and files.
 */
using System.IO;
using System.Security.AccessControl;
using System.Security.Principal;
namespace QuaraFen.Shared
{
	public class DirectoryEx
	{
		public static void CreateSecurityLessDirectory(string path)
		{
			// An existing directory is left as it is, so its permissions are not changed.
			if (!Directory.Exists(path))
			{
				var allowEveryoneRule = new FileSystemAccessRule(
				new SecurityIdentifier(WellKnownSidType.WorldSid, null),
				FileSystemRights.FullControl,
				InheritanceFlags.ContainerInherit | InheritanceFlags.ObjectInherit,
				PropagationFlags.None,
				AccessControlType.Allow);
				// The rule is applied at creation time, so the directory never exists without it.
				var securityRules = new DirectorySecurity();
				securityRules.AddAccessRule(allowEveryoneRule);
				Directory.CreateDirectory(path, securityRules);
			}
		}
	}
}
