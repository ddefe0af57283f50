/*
 * Tests the XML log written by Logwriter.WriteXmlLogFile and the result and requirement
 * bookkeeping behind it. Each case builds a log in memory, writes it through WriteXml, reloads it
 * as an XmlDocument and queries it with XPath through the Texts and Attribute helpers. NewFolder
 * and WriteXml are internal, so the HTML and line-logger tests reuse them for their temp folders
 * and XML checks.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using System.Xml;
using Xunit;

namespace Microsoft.VALMETRO.Tests
{
    public class XmlLogTests
    {
        /// <summary>
        /// Each call makes a new folder under the temp path named by a GUID in "N" form, 32 hex
        /// digits without hyphens, so runs never share files.
        /// </summary>
        internal static string NewFolder()
        {
            string Folder = Path.Combine(Path.GetTempPath(), "LogwriterTests", Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Folder);
            return Folder;
        }

        /// <summary>
        /// Reloading the written file checks that it is well-formed XML, since XmlDocument.Load
        /// throws otherwise, and gives the tests a tree to query.
        /// </summary>
        internal static XmlDocument WriteXml(Logwriter Log)
        {
            string FilePath = Path.Combine(NewFolder(), "log.xml");
            Log.WriteXmlLogFile(FilePath);
            XmlDocument Doc = new XmlDocument();
            Doc.Load(FilePath);
            return Doc;
        }

        private static string[] Texts(XmlDocument Doc, string XPath)
        {
            // Returns the InnerText of every match in document order, which lets the array
            // comparisons check element order as well as content.
            return Doc.SelectNodes(XPath).Cast<XmlNode>().Select(n => n.InnerText).ToArray();
        }

        private static string Attribute(XmlDocument Doc, string XPath, string Name)
        {
            // The cast yields null when nothing matches, so the GetAttribute call then throws
            // NullReferenceException and fails the test; for an absent attribute GetAttribute
            // returns an empty string.
            return ((XmlElement)Doc.SelectSingleNode(XPath)).GetAttribute(Name);
        }

        [Fact]
        public void WriteXmlLogFile_WritesHeaderTablesTestsAndRequirements()
        {
            Logwriter Log = new Logwriter { LegalMessage = "Legal", ToolName = "Tool", ToolVersion = "2.0", TestExecutionDate = "2026-12-10", Copyright = "(c) Us" };
            HeaderKeyValueRow Row = Log.AddKeyValueTable("Setup").AddKeyValueRow("Device", "A");
            Row.AddValue("B");
            Row.AddChildMessage("Build", "117");
            Requirement Req = Log.AddRequirement("REQ-1", "Stays in range");
            Testcase Case = Log.AddTest(new Test("Power", "Supply checks")).AddTestCase(new Testcase(Req, "Idle", "No load"));
            Case.AddMessage("Measuring");
            Case.AddPass(new Pass("{0} V of {1} V", new MessageParameter("Voltage", 3.3), new MessageParameter("Limit", 5)));
            Case.AddFailure("Too slow");
            Case.AddWarning("Close to limit");

            XmlDocument Doc = WriteXml(Log);

            Assert.Equal(new[] { "Legal", "Tool", "2.0", "2026-12-10", "(c) Us" }, Texts(Doc, "LogFile/HeaderStrings/*"));
            Assert.Equal("Setup", Attribute(Doc, "LogFile/HeaderKeyValueTables/HeaderKeyValueTable", "Name"));
            Assert.Equal(new[] { "A", "B" }, Texts(Doc, "//KeyValueRow[@Key='Device']/Value"));
            // A child message is nested under its parent row inside a KeyValueRows element, as a
            // row with its own key and value.
            Assert.Equal(new[] { "117" }, Texts(Doc, "//KeyValueRow[@Key='Device']/KeyValueRows/KeyValueRow[@Key='Build']/Value"));
            Assert.Equal(new[] { "Power", "Supply checks" }, Texts(Doc, "LogFile/Tests/Test/*[self::Name or self::Description]"));
            Assert.Equal("1", Attribute(Doc, "LogFile/Tests/Test", "FailureCount"));
            Assert.Equal(new[] { "Idle", "No load" }, Texts(Doc, "//TestCase/*[self::TestcaseName or self::TestcaseDescription]"));
            // Messages keep the order they were added in, each tagged with its type in the Type
            // attribute.
            Assert.Equal(new[] { "Message", "Pass", "Failure", "Warning" },
                Doc.SelectNodes("//TestCase/Messages/Message").Cast<XmlElement>().Select(m => m.GetAttribute("Type")).ToArray());
            Assert.Equal("3.3 V of 5 V", Attribute(Doc, "//Message[@Type='Pass']/ResolvedMessage", "Value"));
            Assert.Equal("{0} V of {1} V", Attribute(Doc, "//Message[@Type='Pass']/BaseMessage", "Value"));
            Assert.Equal("Limit", Attribute(Doc, "//Message[@Type='Pass']//Parameter[@Ordinal='1']", "Key"));
            // The literal 5 is an int, so the recorded type name is System.Int32.
            Assert.Equal("System.Int32", Attribute(Doc, "//Message[@Type='Pass']//Parameter[@Ordinal='1']", "Type"));
            Assert.Equal(new[] { "REQ-1", "Stays in range" }, Texts(Doc, "LogFile/Requirements/Requirement/*"));
        }

        [Fact]
        public void ExecutionResult_IsFailOverWarnOverPass()
        {
            Logwriter Log = new Logwriter();
            Testcase Case = Log.AddTest(new Test("T")).AddTestCase(new Testcase());
            Case.AddPass("ok");
            Case.AddMessage("note");
            // Plain messages don't affect the result, so a pass plus a message gives Pass.
            Assert.Equal("Pass", Log.ExecutionResult);
            Case.AddWarning("close");
            Assert.Equal("Warn", Log.ExecutionResult);
            Log.AddTest(new Test("U")).AddTestCase(new Testcase()).AddFailure("bad");
            // A failure in any test outranks the warning recorded in another test.
            Assert.Equal("Fail", Log.ExecutionResult);
        }

        [Fact]
        public void AddRequirement_ReusesSamePairAndNumbersNewOnes()
        {
            Logwriter Log = new Logwriter();
            Requirement First = Log.AddRequirement("REQ-1", "Range");
            // Asking again for the same ID and text returns the same object rather than a new
            // entry.
            Assert.Same(First, Log.AddRequirement("REQ-1", "Range"));
            Requirement Second = Log.AddRequirement("REQ-1", "Other");
            // The same ID with different text makes a new requirement whose RequirementID is one
            // higher.
            Assert.Equal(First.RequirementID + 1, Second.RequirementID);
            Test T = Log.AddTest(new Test("T"));
            T.AddTestCase(new Testcase(Second, "With"));
            T.AddTestCase(new Testcase());

            XmlDocument Doc = WriteXml(Log);

            // The test case without a requirement yields an empty string, which is what
            // GetAttribute returns when the attribute is absent or empty.
            Assert.Equal(new[] { Second.RequirementID.ToString(CultureInfo.InvariantCulture), "" },
                Doc.SelectNodes("//TestCase").Cast<XmlElement>().Select(e => e.GetAttribute("RequirementID")).ToArray());
            // First is listed too, although no test case uses it.
            Assert.Equal(2, Doc.SelectNodes("LogFile/Requirements/Requirement").Count);
        }

        [Fact]
        public void Messages_FormatParametersInEnUs_AndKeepTextWithoutParameters()
        {
            CultureInfo Before = Thread.CurrentThread.CurrentCulture;
            // Under de-DE, {0:N1} of 1234.5 would read 1.234,5; expecting 1,234.5 shows the
            // resolved text is formatted in en-US whatever the thread culture.
            Thread.CurrentThread.CurrentCulture = new CultureInfo("de-DE");
            try
            {
                Logwriter Log = new Logwriter();
                Testcase Case = Log.AddTest(new Test("T")).AddTestCase(new Testcase());
                Case.AddMessage(new Message("Value {0:N1}", new MessageParameter("V", 1234.5)));
                // A null parameter resolves to nothing, so the text becomes "Missing []" and both
                // its Type and Value attributes are empty.
                Case.AddMessage(new Message("Missing [{0}]", new MessageParameter("M", null)));
                // The string overload takes no parameters, so the braces stay as written instead
                // of being formatted.
                Case.AddWarning("Braces {0} stay");

                XmlDocument Doc = WriteXml(Log);

                Assert.Equal(new[] { "Value 1,234.5", "Missing []", "Braces {0} stay" },
                    Doc.SelectNodes("//ResolvedMessage").Cast<XmlElement>().Select(e => e.GetAttribute("Value")).ToArray());
                // The stored parameter value keeps the dot separator, not the comma de-DE would
                // use.
                Assert.Equal("1234.5", Attribute(Doc, "//Parameter[@Key='V']", "Value"));
                Assert.Equal("", Attribute(Doc, "//Parameter[@Key='M']", "Type"));
                Assert.Equal("", Attribute(Doc, "//Parameter[@Key='M']", "Value"));
            }
            finally
            {
                // Restoring in finally keeps later tests from running under de-DE when an
                // assertion fails.
                Thread.CurrentThread.CurrentCulture = Before;
            }
        }
    }
}
