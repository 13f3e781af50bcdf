/*
 * Tests RtfLineWriter's line RTF, its state of the last line, its escaping and its hyperlink
 * format. The assembly attribute turns off parallel tests in the whole assembly, since the check
 * tests share one server, one registry file, environment variables and Application.OpenForms.
 */
using Xunit;
using State = CheckDbUpdate.RtfLineWriter.LineState;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace CheckDbUpdate.Tests
{
    public class RtfLineWriterTests
    {
        [Fact]
        public void NewLineTurnsActivePreviousLineIntoSuccess()
        {
            string rtf = null;
            RtfLineWriter writer = new RtfLineWriter(delegate(string text) { rtf = text; });
            // Each Write sends the whole RTF to the callback, so rtf holds the latest document.
            writer.Write("first");
            writer.Write("second");
            // After a later Write, the earlier line shows cf2 with \'61 instead of the active
            // line's cf1 with \'34.
            Assert.Contains(@"\cf2\f0\fs22\'61\tab\cf0\f1\fs17 first\par", rtf);
            Assert.Contains(@"\cf1\f0\fs22\'34\tab\cf0\f1\fs17 second\par", rtf);
        }

        [Fact]
        public void LastLineStateOfEmptyListIsInvalidLine()
        {
            RtfLineWriter writer = new RtfLineWriter(delegate(string text) { });
            // With no lines written, setting the state has no effect and reading it gives
            // InvalidLine.
            writer.LastLineState = State.Error;
            Assert.Equal(State.InvalidLine, writer.LastLineState);
        }

        [Fact]
        public void EscapeQuotesBackslashBracesAndNonAscii()
        {
            Assert.Equal(@"C:\'5cx \'7ba\'7d gr\'fc\'dfe \u8364?", RtfLineWriter.Escape("C:\\x {a} grüße €"));
        }

        [Fact]
        public void HyperlinkCarriesTextAndId()
        {
            Assert.Equal(@"{\v file://}Show\'a0sizes{\v #7}", RtfLineWriter.Hyperlink("Show sizes", 7));
            // RichEdit reports the link with its hidden runs, the spaces being non-breaking.
            Assert.Equal(7, RtfLineWriter.GetHyperlinkId("file://Show\u00a0sizes#7"));
            Assert.Equal("Show\u00a0sizes", RtfLineWriter.GetHyperlinkText("file://Show\u00a0sizes#7"));
            Assert.Equal(-1, RtfLineWriter.GetHyperlinkId("http://example.org/#7"));
            Assert.Equal("http://example.org/#7", RtfLineWriter.GetHyperlinkText("http://example.org/#7"));
        }
    }
}
