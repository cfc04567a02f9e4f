using QuaraFen.Shared.Ui.Helper;
using Xunit;

namespace Enterprise.Tests
{
    /// <summary>013's views are WPF (followed through the code); its rich-text helper runs here.</summary>
    public class QuaraFenSharedUiTests
    {
        [Fact]
        public void RemoveNewLinesJoinsTheParagraphsOfARichText()
        {
            string xaml = "<Section xmlns=\"x\"><Paragraph FontSize=\"20\"><Run>Open</Run></Paragraph><Paragraph Foreground=\"Red\"><Run>at nine</Run></Paragraph></Section>";
            // The second paragraph's runs move into the first, which keeps its FontSize; the
            // second paragraph's Foreground goes with its element.
            Assert.Equal( "<Section xmlns=\"x\"><Paragraph FontSize=\"20\"><Run>Open</Run><Run>at nine</Run></Paragraph></Section>", RichTextBoxHelper.RemoveNewLines( xaml ) );
            Assert.Equal( "<Run>Open</Run>", RichTextBoxHelper.RemoveNewLines( "<Run>Open</Run>" ) );
            // Null passes through as null instead of throwing.
            Assert.Null( RichTextBoxHelper.RemoveNewLines( null ) );
        }
    }
}
