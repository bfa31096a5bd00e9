/*
 * Tests for the RTF filter, RTF node editing and default unit parsing. Most of them pass a literal
 * RTF string through one call and check the exact text that comes out.
 */
using System.Globalization;
using System.Threading;
using Pelvira.Text.Rtf;
using Pelvira.Units;
using Xunit;
using Node = Pelvira.Text.RTF.Node;
using Plain = Pelvira.Text.RTF.Plain;

namespace PelviraApi.Tests
{
    public class RtfEmbeddings
    {
        /// <summary>
        /// Only the output format changes between tests; all features are on and no reader flags
        /// are set.
        /// </summary>
        static string Filter(string rtf, RtfFormat format) => RtfFilter.Filter(rtf, format, RtfFeatures.All, RtfReaderFlags.None);

        [Fact]
        public void AnEmptyReferenceTagEndsItsReference()
        {
            // A self-closing reference tag is expected to come out as an open and a close tag,
            // with the hidden-text switches placed around the closing one.
            string rtf = Filter(@"{\rtf1\ansi a\v\embo\impr <ref id=""5""/>\v0\embo0\impr0  after}", RtfFormat.CxEdit);
            Assert.EndsWith(@"<ref id=""5"">\v0\embo0\v\embo </ref>\v0\embo0\impr0  after}", rtf);
        }

        [Fact]
        public void ASpecPositionReferenceKeepsItsLeaderId()
        {
            // The input writes the object id inside braces; the TT output is expected to carry it
            // without them.
            string rtf = Filter(@"{\rtf1\ansi {\*\mcembed\mcspcref{\*\mcval v}{\*\mcobj {11111111-2222-3333-4444-555555555555}}{\*\mcpos 1}} after}", RtfFormat.TT);
            Assert.Contains(@"{\*\mcobj 11111111-2222-3333-4444-555555555555}", rtf);
        }

        [Fact]
        public void AReferenceTemplateWrittenAsTTKeepsTheTextAfterIt()
        {
            string rtf = Filter(@"{\rtf1\ansi a \v\embo\impr <ref type=""1"" name=""N"" formula=""F"">\v0\embo0 val\v\embo </ref>\v0\embo0\impr0  after}", RtfFormat.TT);
            Assert.EndsWith(@"{\mcembed{\mcval val}}after}", rtf);
        }

        /// <summary>
        /// One filter runs twice, so the second output must carry the second source's \mcfts2 and
        /// not the value kept from the first run.
        /// </summary>
        [Fact]
        public void AReusedFilterTakesTheFractionSizeOfTheNewSource()
        {
            var filter = new RtfFilter { Format = RtfFormat.CxEdit, Features = RtfFeatures.All };
            filter.SetSourceText(@"{\rtf1\ansi\mcfts1 a}");
            filter.Execute();
            filter.SetSourceText(@"{\rtf1\ansi\mcfts2 b}");
            filter.Execute();
            Assert.Contains(@"\mcfts2", filter.RtfText);
        }
    }

    public class RtfNodes
    {
        [Fact]
        public void TextInsertedInsideANestedGroupSplitsThatGroupsText()
        {
            Node node = Node.Parse(@"{\rtf1\ansi {\b hello}\par}");
            // Position 2 counts only visible text, so "{X}" lands after "he" inside the bold group
            // rather than among the control words.
            node.InsertAtTextPosition(2, @"{X}");
            Assert.Equal(@"{\rtf1\ansi {\b he{X}llo}\par}", node.ToString());
        }

        [Fact]
        public void TextInsertedIntoAnEmptyNodeIsKept()
        {
            Node node = Node.Parse("{}");
            node.InsertAtTextPosition(0, "hi");
            Assert.Equal("{hi}", node.ToString());
        }

        [Fact]
        public void ABraceAfterALineBreakStaysEscaped()
        {
            // With true, the newline becomes \par and the braces that follow are still escaped.
            Assert.Equal(@"a\par\{b\}", new Plain("a\n{b}").ToString(true));
        }
    }

    public class DefaultUnitParsing
    {
        [Fact]
        public void ADotDecimalParsesWhereTheCultureGroupsWithDots()
        {
            // de-DE groups thousands with dots and uses a comma for decimals, yet "1.5" must parse
            // as 1.5 rather than 15. The finally block puts the thread's culture back.
            CultureInfo old = Thread.CurrentThread.CurrentCulture;
            Thread.CurrentThread.CurrentCulture = new CultureInfo("de-DE");
            try { Assert.Equal(1.5, DefaultUnitFormater.Implementation.ParseUnit("1.5", MeasureCategory.Linear)); }
            finally { Thread.CurrentThread.CurrentCulture = old; }
        }
    }
}
