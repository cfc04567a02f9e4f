/*
 * Holds a language LCID, the LCID of its flag and a display name.
 */
using System.Web;

namespace Web.Configuration
{
    public class FlagLanguage
    {
        public int Lcid { get; set; }
        public int FlagLcid { get; set; }
        public string DisplayName { get; set; }
    }
}
