using Dralevio.Wpf;
using QuaraFen.ScreensaverConfig;
using Xunit;

namespace Enterprise.Tests
{
    /// <summary>Dralevio.Wpf (019): the markup extensions with the string table that 022's module gives them.</summary>
    public class DralevioWpfTests
    {
        [Fact]
        public void MarkupExtensionsFindTheProgramsStringsByIdAndByName()
        {
            // Both extensions read static tables, so each is set before any ProvideValue call, and
            // whatever set them last decides the table for every instance.
            var table = new StringTableLocator().StringTable;
            SidExtension.StringTable = table;
            SnExtension.StringTable = table;

            Assert.Equal("www.remote-portal.example", table["DefaultServerName"]);
            Assert.Equal("Please wait", new SidExtension(2).ProvideValue(null));
            Assert.Equal("Please wait", new SnExtension("WaitDlgTitle").ProvideValue(null));
            // A name made of digits is taken as an id, so "2" finds the same entry as id 2.
            Assert.Equal("Please wait", new SnExtension("2").ProvideValue(null));
            // An unknown name yields a placeholder text, not an exception.
            Assert.Equal("{n/a: NoSuchName}", new SnExtension("NoSuchName").ProvideValue(null));
        }
    }
}
