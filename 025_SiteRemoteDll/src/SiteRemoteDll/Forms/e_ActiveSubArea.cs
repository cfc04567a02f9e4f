/*
 * Names the sub-areas a form can show; None is the default value, zero.
 */
namespace SiteRemoteDll.Forms
{
    using SiteRemoteDll;
    using System.Runtime.CompilerServices;
    using System.Windows.Forms;

    public enum e_ActiveSubArea
    {
        None,
        NoService,
        Register,
        Unregister,
        PleaseWait
    }
}
