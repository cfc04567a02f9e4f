/*
 * Manages inbound-traffic exceptions for this process in the Windows Firewall through the older
 * COM profile API, and also picks between this class and k_FirewallHelperEx by operating system
 * version. The static constructor resolves the running image path and a name derived from it once
 * per process, and callers pass these to the exception methods. Each instance opens the current
 * firewall profile on first use and caches it. Every exception method finds its entries by the
 * name "<application>: inbound traffic".
 */
using FireWallTlb;
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

namespace Dralevio.Longinus.Common.Networking
{
   public class k_FirewallHelper : IFirewallHelper
   {
      public static readonly string ApplicationExceptionName;

      public static readonly string ApplicationImageFileName;

      private INetFwProfile mk_Profile;

      static k_FirewallHelper()
      {
         // The entry assembly can be null, for example when managed code is hosted by unmanaged
         // code, so the executing assembly is used instead.
         Assembly assembly = Assembly.GetEntryAssembly();
         if (assembly == null)
         {
            assembly = Assembly.GetExecutingAssembly();
         }
         ApplicationImageFileName = assembly.Location;
         // This is the file name without its extension, so a location ending in Foo.exe gives Foo.
         ApplicationExceptionName = Path.GetFileNameWithoutExtension(ApplicationImageFileName);
      }

      public static IFirewallHelper Create()
      {
          OperatingSystem OSInfo = Environment.OSVersion;

          // A major version of 6 or higher selects the rule-based helper; anything lower, such as
          // 5, keeps the profile-based one.
          if (OSInfo.Version.Major >= 6)
          {
              return new k_FirewallHelperEx();
          }

         return new k_FirewallHelper();
      }

      public bool ExceptionsNotAllowed
      {
         get
         {
            return Profile.ExceptionsNotAllowed;
         }
      }

      public bool FirewallEnabled
      {
         get
         {
            return Profile.FirewallEnabled;
         }
      }

      private INetFwProfile Profile
      {
         get
         {
            // The profile is created on first access and reused afterwards, so it stays fixed for
            // the lifetime of this instance.
            if (mk_Profile == null)
            {
               INetFwMgr lk_Mgr = (INetFwMgr) new NetFwMgr();
               mk_Profile = lk_Mgr.LocalPolicy.CurrentProfile;
            }

            return mk_Profile;
         }
      }

      public void AddException(string as_ApplicationName, string as_ProcessImageFileName)
      {
         var loc_Application = (INetFwAuthorizedApplication) new NetFwAuthorizedApplication();
         loc_Application.Enabled = true;
         loc_Application.IpVersion = NET_FW_IP_VERSION_.NET_FW_IP_VERSION_ANY;
         loc_Application.Name = as_ApplicationName + ": inbound traffic";
         loc_Application.ProcessImageFileName = as_ProcessImageFileName;
         loc_Application.Scope = NET_FW_SCOPE_.NET_FW_SCOPE_ALL;

         INetFwAuthorizedApplications lk_Applications = Profile.AuthorizedApplications;
         lk_Applications.Add(loc_Application);
      }

      public bool HasException(string as_ApplicationName)
      {
         try
         {
            string lk_ExceptionName = as_ApplicationName + ": inbound traffic";
            foreach (INetFwAuthorizedApplication loc_Application in Profile.AuthorizedApplications)
            {
               if (loc_Application.Name == lk_ExceptionName)
               {
                  return true;
               }
            }
         }
         catch
         {
            // Any failure while reading the profile counts as having no exception.
            return false;
         }

         return false;
      }

      public void RemoveException(string as_ApplicationName)
      {
          // Image paths are gathered first and removed only after enumeration ends, so the
          // collection is not changed while it is iterated. Removal is by image path, not by name.
          List<string> lk_Remove = new List<string>();

         string lk_ExceptionName = as_ApplicationName + ": inbound traffic";
         INetFwAuthorizedApplications lk_Applications = Profile.AuthorizedApplications;
         foreach (INetFwAuthorizedApplication loc_Application in lk_Applications)
         {
            if (loc_Application.Name == lk_ExceptionName)
            {
               lk_Remove.Add(loc_Application.ProcessImageFileName);
            }
         }

         foreach (string lk_File in lk_Remove)
         {
            lk_Applications.Remove(lk_File);
         }
      }
   }
}
