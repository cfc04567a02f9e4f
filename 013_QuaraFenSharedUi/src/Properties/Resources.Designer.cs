namespace QuaraFen.Shared.Ui.Properties
{
    /// <summary>The resources of Resources.resx.</summary>
    internal class Resources
    {
        private static readonly System.Resources.ResourceManager resourceManager =
            new System.Resources.ResourceManager("QuaraFen.Shared.Ui.Properties.Resources", typeof(Resources).Assembly);

        /// <summary>The page that shows a PDF document: {0} its address, {1} and {2} the width and height.</summary>
        internal static string PdfWebPage
        {
            get { return resourceManager.GetString("PdfWebPage"); }
        }
    }
}
