/*
 * Accepts a certificate as soon as any validator in Validators accepts it. A
 * SecurityTokenValidationException moves on to the next validator, while other exceptions
 * propagate. If none accepts, including when the list is empty, validation fails. k_WcfHost fills
 * the list with per-service validators.
 */
using System.Collections.Generic;
using System.IdentityModel.Selectors;
using System.IdentityModel.Tokens;
using System.Security.Cryptography.X509Certificates;

namespace Dralevio.Longinus.Common.WcfHost {
  internal class k_CustomX509CertificateValidator : X509CertificateValidator {
    public override void Validate(X509Certificate2 ak_Certificate) {
      foreach(var lk_Validator in Validators) {
        try {
          lk_Validator.Validate(ak_Certificate);
        } catch(SecurityTokenValidationException) {
          continue;
        }

        return;
      }

      throw new SecurityTokenValidationException("Certificate was not issued by a trusted issuer");
    }

    private readonly List<X509CertificateValidator> mk_Validators = 
      new List<X509CertificateValidator>();

    public List<X509CertificateValidator> Validators {
      get { return mk_Validators; }
    }
  }
}
