/*
 * An IPrincipal over a given identity and an optional role list. A null identity is rejected, and
 * role checks are exact, case-sensitive ordinal comparisons.
 */
using System;
using System.Linq;
using System.Security.Principal;

namespace Dralevio.Longinus.Common.WcfHost.Authentication
{
  public class Principal : IPrincipal
  {
    public Principal(IIdentity identity) : this(identity, null) 
    { 
    }

    public Principal(IIdentity identity, string[] roles)
    {
      if (identity == null)
      {
        throw new ArgumentNullException("identity");
      }

      Identity = identity;
      this.roles = roles;
    }

    public IIdentity Identity { get; private set; }

    public bool IsInRole(string role)
    {
      // A principal created without roles is treated as being in no role.
      if (roles == null) return false;
      // For example, a principal holding "Admin" is not in role "admin".
      return roles.Any(r => string.Equals(r, role, StringComparison.Ordinal));
    }

    private string[] roles;
  }
}
