/*
 * A static, settable IStringTable that the validation classes load messages from.
 */
using Dralevio.Common.Text;

namespace RenmeVan
{
    public static class StringTable
    {
        public static IStringTable Instance { get; set; }
    }
}
