namespace SiteRemoteDll.Forms
{
    using SiteRemoteDll;
    using System.Runtime.CompilerServices;
    using System.Windows.Forms;
}
