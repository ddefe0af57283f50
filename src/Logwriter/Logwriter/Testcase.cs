/*
 * Collects every message kind for one test case in a single list that keeps insertion order, and
 * derives typed lists and counts from it on demand. Each Add method stores the given object and
 * returns it. The string overloads wrap the text in a parameterless message of that kind. An
 * optional Requirement links the case to a requirement and is written as its ID. ToXml writes the
 * counts, names and messages, so the XML interleaves kinds as they happened.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Xml;

namespace Microsoft.VALMETRO
{
    public class Testcase
    {
        /// <summary>
        /// Typed as object, but only the Add methods fill it, each with a BaseMessage subclass,
        /// which ToXml relies on when it casts.
        /// </summary>
        internal List<object> AllMessages { get; private set; }

        internal string TestcaseName { get; private set; }
        internal string TestcaseDescription { get; private set; }
        private Requirement TestCaseRequirement;

        internal List<Message> Messages
        {
            get
            {
                // Filtered into a new list on each get, so editing the returned list leaves
                // AllMessages unchanged; because the four kinds each derive only from BaseMessage,
                // no entry lands in two lists.
                return this.AllMessages.OfType<Message>().ToList();
            }
        }
        internal List<Warning> Warnings
        {
            get
            {
                return this.AllMessages.OfType<Warning>().ToList();
            }
        }
        internal List<Failure> Failures
        {
            get
            {
                return this.AllMessages.OfType<Failure>().ToList();
            }
        }
        internal List<Pass> Passes
        {
            get
            {
                return this.AllMessages.OfType<Pass>().ToList();
            }
        }
        internal int MessageCount
        {
            // Each count builds and discards a filtered list, so it walks all messages; a case
            // with 2 failures and 3 passes yields FailureCount 2 and PassCount 3.
            get { return this.Messages.Count; }
        }
        internal int WarningCount
        {
            get { return this.Warnings.Count; }
        }
        internal int FailureCount
        {
            get { return this.Failures.Count; }
        }

        internal int PassCount
        {
            get { return this.Passes.Count; }
        }

            



        public Testcase()
        {
            // `new Testcase()` binds here rather than to the all-optional overload; both leave
            // requirement, name and description null.
            Initialize(null, null, null);
        }

        public Testcase(Requirement TestCaseRequirement = null,
            string TestcaseName = null, string TestcaseDescription = null)
        {
            Initialize(TestCaseRequirement, TestcaseName, TestcaseDescription);
        }

        private void Initialize(Requirement TestCaseRequirement = null,
            string TestcaseName = null, string TestcaseDescription = null)
        {
            this.TestCaseRequirement = TestCaseRequirement;
            this.TestcaseDescription = TestcaseDescription;
            this.TestcaseName = TestcaseName;
            
            //Add the all messages collection
            this.AllMessages = new List<object>();
        }

        public Message AddMessage(Message NewMessage)
        {
            this.AllMessages.Add(NewMessage);
            return NewMessage;
        }

        public Message AddMessage(string MessageString)
        {
            // No parameters are added, so ResolvedMessageString returns the text unchanged and any
            // braces in it stay literal.
            return AddMessage(new Message(MessageString));
        }

        public Warning AddWarning(Warning NewWarning)
        {
            this.AllMessages.Add(NewWarning);
            return NewWarning;
        }
        public Warning AddWarning(string WarningString)
        {
            return AddWarning(new Warning(WarningString));
        }

        public Failure AddFailure(Failure NewFailure)
        {
            this.AllMessages.Add(NewFailure);
            return NewFailure;
        }

        public Failure AddFailure(string FailureString)
        {
            return AddFailure(new Failure(FailureString));
        }

        public Pass AddPass(Pass NewPass)
        {
            this.AllMessages.Add(NewPass);
            return NewPass;
        }

        public Pass AddPass(string PassString)
        {
            return AddPass(new Pass(PassString));
        }
     

        internal void ToXml(XmlElement xParent)
        {
            //Create our element
            XmlElement xTestCase = Utilities.CreateXmlElement(xParent, "TestCase");
            xTestCase.SetAttribute("FailureCount", this.FailureCount.ToString(Utilities.GetFormatProvider()));
            xTestCase.SetAttribute("WarningCount", this.WarningCount.ToString(Utilities.GetFormatProvider()));
            xTestCase.SetAttribute("PassCount", this.PassCount.ToString(Utilities.GetFormatProvider()));
            // Without a requirement the attribute is still written, as an empty string.
            xTestCase.SetAttribute("RequirementID", (this.TestCaseRequirement == null ? "" : this.TestCaseRequirement.RequirementID.ToString(Utilities.GetFormatProvider())));
            Utilities.CreateLeafLevelXmlElement(xTestCase, "TestcaseName", this.TestcaseName, false);
            Utilities.CreateLeafLevelXmlElement(xTestCase, "TestcaseDescription", this.TestcaseDescription, false);

            XmlElement xMessages = Utilities.CreateXmlElement(xTestCase, "Messages");
            // Messages are written in insertion order, not grouped by kind.
            foreach (var x in this.AllMessages)
            {
                (x as BaseMessage).ToXml(xMessages);
            }
        }




    }





}
