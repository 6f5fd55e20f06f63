using System.IO;
using System.Text;
using Xunit;

namespace Vision.Text.RTF.Tests
{
    public class RtfReaderTests
    {
        static string ReadText(string rtf)
        {
            return new Vision.Text.RTF.IO.Text(new MemoryStream(Encoding.ASCII.GetBytes(rtf))).ReadToEnd();
        }

        [Fact]
        public void TextReadsPlainTextOfDocument()
        {
            string rtf = "{\\rtf1\\ansi\\ansicpg1252\\deff0{\\fonttbl{\\f0\\fswiss\\fcharset0 Arial;}}\r\n"
                + "{\\colortbl ;\\red255\\green0\\blue0;}{\\*\\generator Riched20 10.0;}\\viewkind4\\uc1\r\n"
                + "\\pard\\f0\\fs20 Dear {\\b Bob},\\par\r\nCaf\\'e9 at 5.\\par\r\n}";
            Assert.Equal("Dear Bob,\r\nCaf\u00e9 at 5.\r\n", ReadText(rtf));
        }

        [Fact]
        public void HtmlRecoversHtmlWrappedByFromHtml()
        {
            string rtf = "{\\rtf1\\ansi\\ansicpg1252\\fromhtml1 \\deff0{\\fonttbl{\\f0\\fswiss Arial;}}\r\n"
                + "{\\*\\htmltag19 <html>}{\\*\\htmltag50 <body>}\\htmlrtf \\lang1033 \\htmlrtf0 \r\n"
                + "{\\*\\htmltag64 <p>}\\htmlrtf {\\htmlrtf0 Gr\\'fc\\'dfe\r\n{\\*\\htmltag116 <br>}\\htmlrtf \\line\r\n"
                + "\\htmlrtf0 x \\{y\\}\\tab z{\\*\\htmltag72 </p>}\\htmlrtf \\par }\\htmlrtf0 \r\n"
                + "{\\*\\htmltag58 </body>\\par }{\\*\\htmltag27 </html>}}";
            string html = new Vision.Text.RTF.IO.HTML(new MemoryStream(Encoding.ASCII.GetBytes(rtf))).ReadToEnd();
            Assert.Equal("<html><body><p>Gr\u00fc\u00dfe<br>x {y}\tz</p></body>\r\n</html>", html);
        }

        [Theory]
        // \'xx runs are translated in the document's code page, double-byte pairs included.
        [InlineData("{\\rtf1\\ansi\\ansicpg1251 \\'cf\\'f0\\'e8\\'e2\\'e5\\'f2}", "\u041f\u0440\u0438\u0432\u0435\u0442")]
        [InlineData("{\\rtf1\\ansi\\ansicpg932 \\'82\\'a0\\'82\\'a2}", "\u3042\u3044")]
        // \uN replaces its fallback of \ucN items (\uc is kept per group, a brace ends the fallback);
        // negative N gives surrogates.
        [InlineData("{\\rtf1 a\\u1055?b{\\uc2\\u12354\\'82\\'a0c}\\u-10179?\\u-8704?{\\u1055}?}", "a\u041fb\u3042c\ud83d\ude00\u041f?")]
        // \* destinations and known destinations are left out.
        [InlineData("{\\rtf1{\\stylesheet{\\s0 Normal;}}{\\*\\htmltag64 <p>}{\\*\\fldinst HYPERLINK x}{\\info{\\title T}}{\\i y}}", "y")]
        // \line breaks like \par; a tab gives a line break in this reader.
        [InlineData("{\\rtf1 a\\par b\\line c\\tab d\\cell e}", "a\r\nb\r\nc\nd e")]
        public void TextAppliesRtfRules(string rtf, string expected)
        {
            Assert.Equal(expected, ReadText(rtf));
        }
    }
}
