using System.IO;
using System.Xml;
using Welsabex.Common.Localization;
using Xunit;

namespace LannoDor.Tests.Common
{
    public class LanguageTests
    {
        [Fact]
        public void LoadsStringsFromFileAndRaisesLoaded()
        {
            string path = Path.GetTempFileName();
            File.WriteAllText(path, "<Language CultureInfo=\"de-DE\"><Strings><String Key=\"Hello\" Value=\"Hallo %1\" /><String Key=\"Empty\" Value=\"\" /></Strings></Language>");
            var lang = new Language();
            int loaded = 0;
            lang.Loaded += delegate { loaded++; };
            lang.Load(path);
            // Loaded must fire exactly once per successful Load, not once per string or per
            // section.
            Assert.Equal(1, loaded);
            Assert.Equal("de-DE", lang.Culture.Name);
            // %1 is replaced by the first argument, so "Hallo %1" with "Welt" gives "Hallo Welt".
            Assert.Equal("Hallo Welt", lang.GetString("Hello", "Welt"));
            // An empty Value counts as missing, so GetStringEx returns the fallback given.
            Assert.Equal("fallback", lang.GetStringEx("Empty", "fallback"));
            File.Delete(path);
        }

        [Fact]
        public void MalformedFileThrowsWithoutLoaded()
        {
            string path = Path.GetTempFileName();
            File.WriteAllText(path, "<Language><Strings><String Key=\"a\"");
            var lang = new Language();
            bool loaded = false;
            lang.Loaded += delegate { loaded = true; };
            // A truncated document must throw before Loaded is raised.
            Assert.ThrowsAny<XmlException>(() => lang.Load(path));
            Assert.False(loaded);
            File.Delete(path);
        }
    }
}
