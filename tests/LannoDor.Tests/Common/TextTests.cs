using System.Text;
using Welsabex.Common;
using Xunit;

namespace LannoDor.Tests.Common
{
    public class TextTests
    {
        [Fact]
        public void SplitStringHonoursQuotesAndEscapes()
        {
            // Double and single quotes group words, a backslash escapes a quote, and runs of
            // spaces yield no empty items.
            Assert.Equal(new[] { "join", "#a b", "it's", "x" }, Text.SplitString("join \"#a b\"  it\\'s 'x'"));
            // An unclosed quote takes the rest of the line.
            Assert.Equal(new[] { "rest of it" }, Text.SplitString("'rest of it"));
        }

        [Fact]
        public void DetectsUtf8AndAscii()
        {
            byte[] utf8 = Encoding.UTF8.GetBytes("grüße");
            Assert.True(Text.IsUTF8(utf8));
            Assert.False(Text.IsASCII(utf8));
            // In ISO-8859-1, ü and ß are lone high bytes, which do not form valid UTF-8.
            Assert.False(Text.IsUTF8(Encoding.GetEncoding("ISO-8859-1").GetBytes("grüße")));
            Assert.True(Text.IsASCII(Encoding.ASCII.GetBytes("plain")));
        }

        [Fact]
        public void UtilBitCheckNeedsAllFlags()
        {
            Assert.True(Util.BitCheck(7, 5));
            // True only when every bit of the mask is set: 7 holds both 1 and 4, while 4 lacks 1.
            Assert.False(Util.BitCheck(4, 5));
        }
    }
}
