/*
 * Checks the HTML report from Logwriter.WriteHtmlLog. Each test builds a log in memory, writes it
 * to a fresh temp file through WriteHtml, and matches the returned text with substring and
 * regular-expression assertions. Cell lets a whole summary row be matched as one pattern.
 */
using System.IO;
using System.Text.RegularExpressions;
using System.Xml;
using Xunit;

namespace Microsoft.VALMETRO.Tests
{
    public class HtmlLogTests
    {
        /// <summary>
        /// Each call writes into a new folder from XmlLogTests.NewFolder, so tests never read each
        /// other's files, and the whole report comes back as one string.
        /// </summary>
        private static string WriteHtml(Logwriter Log)
        {
            string FilePath = Path.Combine(XmlLogTests.NewFolder(), "log.html");
            Log.WriteHtmlLog(FilePath);
            return File.ReadAllText(FilePath);
        }

        /// <summary>
        /// Class goes into the pattern unescaped, while Text goes through Regex.Escape so that the
        /// '.' in "100.0 %" is matched literally; [^&gt;]* lets the cell carry further attributes.
        /// </summary>
        private static string Cell(string Class, string Text)
        {
            return "<td class=\"" + Class + "\"[^>]*>" + Regex.Escape(Text) + "</td>";
        }

        [Fact]
        public void WriteHtmlLog_WritesHeaderSummaryTablesAndColouredMessages()
        {
            Logwriter Log = new Logwriter { ToolName = "Meter Tool", Copyright = "(c) Us", LegalMessage = "As is." };
            Log.AddKeyValueTable("Setup").AddKeyValueRow("Device", "A").AddValue("B");
            Testcase Idle = Log.AddTest(new Test("Power", "Supply checks")).AddTestCase(new Testcase(null, "Idle", "No load"));
            Idle.AddPass("ok 1");
            Idle.AddPass("ok 2");
            Idle.AddWarning("close");
            Idle.AddMessage("note");
            Log.AddTest(new Test("Link")).AddTestCase(new Testcase(null, "Echo")).AddFailure("lost frame");

            string Html = WriteHtml(Log);

            Assert.Matches("<div class=\"ToolName\">\\s*Meter Tool\\s*</div>", Html);
            Assert.Contains("(c) Us", Html);
            Assert.Contains(">As is.</p>", Html);
            // The expected cells fit the data as total, passes, failures, warnings and a rate:
            // Power has 2 passes, 0 failures and 1 warning (3 in all, the plain message not
            // counted), and 2/(2+0) gives 100.0 %.
            Assert.Matches("<a href=\"#Test0\">Power</a></td>" + Cell("RST_Data_Cx", "3") + Cell("RST_Data_Cx", "2") + Cell("RST_Data_Cx", "0")
                + Cell("RST_Data_Cx", "1") + Cell("RST_Data_Cx", "100.0 %"), Html);
            // Total adds Link's one failure, giving 4 entries, 2 passes, 1 failure and 1 warning,
            // and 2/(2+1) rounds to 66.7 %.
            Assert.Matches(">Total</td>" + Cell("RST_Data_Sum", "4") + Cell("RST_Data_Sum", "2") + Cell("RST_Data_Sum", "1")
                + Cell("RST_Data_Sum", "1") + Cell("RST_Data_Sum", "66.7 %"), Html);
            Assert.Contains(">Setup</th>", Html);
            Assert.Contains(">Device</td><td class=\"KVT_C2\">:</td><td>A<br />B</td>", Html);
            // Link is the second test added, so its first test case gets the zero-based id
            // Test1TestCase0, while the summary link above points at Power as #Test0.
            Assert.Contains("<table class=\"MT\" id=\"Test1TestCase0\">", Html);
            // Each message type is expected in a row with its own background colour, ahead of the
            // type and text cells.
            Assert.Matches("background-color:#e2efd9;\">\\s*<td[^>]*>Pass</td><td[^>]*>ok 1</td>", Html);
            Assert.Matches("background-color:#fff2cc;\">\\s*<td[^>]*>Warning</td><td[^>]*>close</td>", Html);
            Assert.Matches("background-color:#deeaf6;\">\\s*<td[^>]*>Message</td><td[^>]*>note</td>", Html);
            Assert.Matches("background-color:#fbe4d5;\">\\s*<td[^>]*>Failure</td><td[^>]*>lost frame</td>", Html);
        }

        [Fact]
        public void WriteHtmlLog_EncodesText()
        {
            Logwriter Log = new Logwriter { ToolName = "A<B> & C" };
            Log.AddTest(new Test("T")).AddTestCase(new Testcase(null, "x < y")).AddFailure(new Failure("{0}", new MessageParameter("P", "<script>&")));

            string Html = WriteHtml(Log);

            Assert.Contains("A&lt;B&gt; &amp; C", Html);
            Assert.Contains(">x &lt; y</a>", Html);
            Assert.Contains(">&lt;script&gt;&amp;</td>", Html);
            // The parameter value is placed into the {0} template, and its raw form must appear
            // nowhere in the page, only the encoded one.
            Assert.DoesNotContain("<script>", Html);
        }

        [Fact]
        public void KeyValueRowWithNullValue_HasNoValue()
        {
            Logwriter Log = new Logwriter();
            Log.AddKeyValueTable("Setup").AddKeyValueRow("Empty", null);

            XmlDocument Doc = XmlLogTests.WriteXml(Log);
            string Html = WriteHtml(Log);

            // A null value gives no Value element in the XML and an empty value cell in the HTML.
            Assert.Equal(0, Doc.SelectNodes("//KeyValueRow[@Key='Empty']/Value").Count);
            Assert.Contains(">Empty</td><td class=\"KVT_C2\">:</td><td></td>", Html);
        }
    }
}
