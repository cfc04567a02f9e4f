namespace Links
{
    [System.CodeDom.Compiler.GeneratedCodeAttribute("T4MVC", "2.0")]
    [System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public static class Content
    {
        [System.CodeDom.Compiler.GeneratedCodeAttribute("T4MVC", "2.0")]
        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public static class images
        {
            public static string Url(string fileName) => T4MVCHelpers.ProcessVirtualPath.Invoke("~/Content/images/" + fileName);

            public static readonly string flag_br_ico_png = Url("flag_br.ico.png");
            public static readonly string flag_de_ico_png = Url("flag_de.ico.png");
            public static readonly string flag_es_ico_png = Url("flag_es.ico.png");
            public static readonly string flag_fr_ico_png = Url("flag_fr.ico.png");
            public static readonly string flag_it_ico_png = Url("flag_it.ico.png");
            public static readonly string flag_ko_ico_png = Url("flag_ko.ico.png");
            public static readonly string flag_nl_ico_png = Url("flag_nl.ico.png");
            public static readonly string flag_pl_ico_png = Url("flag_pl.ico.png");
            public static readonly string flag_rus_ico_png = Url("flag_rus.ico.png");
            public static readonly string flag_us_ico_png = Url("flag_us.ico.png");
        }
    }
}
