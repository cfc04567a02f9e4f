using System.Security.Principal;
using System.ServiceModel;

namespace Dralevio.Longinus.Common.WcfHost.Authentication
{
  /// <summary>
  /// One way of authenticating the callers of a service.
  /// </summary>
  public interface IAuthenticationMethod
  {
    bool IsApplicable(OperationContext operationContext);
    bool IsAuthenticationRequired(OperationContext operationContext);
    IPrincipal AuthenticateAndGetPrincipal(OperationContext operationContext);
  }
}
