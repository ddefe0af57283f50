/*
 * Groups test cases under a name and description and rolls up their message counts. Each count is
 * recomputed on every read by summing over the test cases, so it reflects messages added after a
 * test case was attached. ToXml writes the totals as attributes, followed by each test case in the
 * order added. Logwriter reads FailureCount and WarningCount to choose Fail, Warn or Pass.
 */
using System.Collections.Generic;
using System.Linq;
using System.Xml;

namespace Microsoft.VALMETRO
{
    public class Test
    {
        public string TestName { get; private set; }
        public string TestDescription { get; private set; }
        internal List<Testcase> TestCases { get; private set; }

        internal int MessageCount
        {
            // Sums over every test case on each get; no totals are cached.
            get { return this.TestCases.Sum(x => x.MessageCount); }
        }
        internal int WarningCount
        {
            get { return this.TestCases.Sum(x => x.WarningCount); }
        }
        internal int FailureCount
        {
            get { return this.TestCases.Sum(x => x.FailureCount); }
        }

        internal int PassCount
        {
            get { return this.TestCases.Sum(x => x.PassCount); }
        }




        /// <summary>
        /// `new Test()` binds here rather than to the all-optional overload, so a bare test gets
        /// empty strings, while `new Test(null)` keeps nulls.
        /// </summary>
        public Test()
        {
            Initialize("", "");
        }

        /// <summary>
        /// Constructor with name and description, which are not required.
        /// </summary>
        public Test(string TestName = null, string TestDescription = null)
        {
            Initialize(TestName, TestDescription);
        }


        private void Initialize(string TestName, string TestDescription)
        {
            this.TestName = TestName;
            this.TestDescription = TestDescription;
            //Add TestCases collection
            TestCases = new List<Testcase>();
        }

        /// <summary>
        /// Append a test case to the current instance of a test.
        /// </summary>
        public Testcase AddTestCase(Testcase NewTestCase)
        {
            // The same instance can be added twice, and its counts are then summed twice.
            TestCases.Add(NewTestCase);
            return NewTestCase;
        }

        /// <summary>
        /// Append this test as an XML element to the parent
        /// </summary>
        internal void ToXml(XmlElement xParent)
        {
            //Create our element
            XmlElement xTest = Utilities.CreateXmlElement(xParent, "Test");
            // Counts are taken when ToXml runs, so each regeneration of the log picks up messages
            // added since the previous one.
            xTest.SetAttribute("FailureCount", this.FailureCount.ToString(Utilities.GetFormatProvider()));
            xTest.SetAttribute("WarningCount", this.WarningCount.ToString(Utilities.GetFormatProvider()));
            xTest.SetAttribute("PassCount", this.PassCount.ToString(Utilities.GetFormatProvider()));
            Utilities.CreateLeafLevelXmlElement(xTest, "Name", TestName, false);
            Utilities.CreateLeafLevelXmlElement(xTest, "Description", TestDescription, false);

            XmlElement xTestCases = Utilities.CreateXmlElement(xTest, "TestCases");
            // Test cases are written in the order they were added.
            foreach (Testcase tc in TestCases)
            {
                tc.ToXml(xTestCases);
            }
        }




    }





}
