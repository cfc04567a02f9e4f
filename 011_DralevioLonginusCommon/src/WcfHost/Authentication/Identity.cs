/*
 * A plain IIdentity whose name, authentication type and authenticated flag are set by the caller.
 */
namespace Dralevio.Longinus.Common.WcfHost.Authentication
{
  public class Identity : System.Security.Principal.IIdentity
  {
    public string AuthenticationType { get; set; }
    public bool IsAuthenticated { get; set; }
    public string Name { get; set; }
  }
}
