/*
 * Claims requests that arrive over the net.pipe scheme, judged by the Via URI of the request
 * message. It never requires authentication and returns no principal for them.
 */
using System;
using System.ServiceModel;
using System.Security.Principal;

namespace Dralevio.Longinus.Common.WcfHost.Authentication
{
  public class NetPipeAuthenticationMethod : IAuthenticationMethod
  {
    public bool IsApplicable(OperationContext operationContext)
    {
      return operationContext.RequestContext.RequestMessage.Properties.Via.Scheme == Uri.UriSchemeNetPipe;
    }

    public bool IsAuthenticationRequired(OperationContext operationContext)
    {
      return false;
    }

    public IPrincipal AuthenticateAndGetPrincipal(OperationContext operationContext)
    {
      return null;
    }
  }
}
