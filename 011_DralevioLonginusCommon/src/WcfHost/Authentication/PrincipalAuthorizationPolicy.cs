/*
 * Attaches a fixed IPrincipal to WCF authorization. Each evaluation adds a System-issued claim set
 * holding a name claim for the principal's identity name, and stores the principal under
 * "Principal" in the evaluation context properties. Id stays the same GUID for the instance's
 * lifetime.
 */
using System;
using System.IdentityModel.Claims;
using System.IdentityModel.Policy;
using System.Security.Principal;

namespace Dralevio.Longinus.Common.WcfHost.Authentication {
  internal class PrincipalAuthorizationPolicy : IAuthorizationPolicy {
    private readonly IPrincipal principal;
    private readonly Guid uniqueId = Guid.NewGuid();

    public PrincipalAuthorizationPolicy(IPrincipal principal) {
      this.principal = principal;
    }

    #region IAuthorizationComponent Members

    public string Id {
      get { return uniqueId.ToString(); }
    }

    #endregion

    #region IAuthorizationPolicy Members

    public ClaimSet Issuer {
      get { return ClaimSet.System; }
    }

    public bool Evaluate(EvaluationContext evaluationContext, ref object state) {
      evaluationContext.AddClaimSet(this,
        new DefaultClaimSet(
          Claim.CreateNameClaim(principal.Identity.Name)));

      evaluationContext.Properties["Principal"] = principal;
      // Returning true tells WCF this policy is complete, so it is not evaluated again for the
      // same context.
      return true;
    }

    #endregion
  }
}
