using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;

//Interface methods between calling code and actual XML structure generation
//And underlying file IO.
namespace Microsoft.VALMETRO
{
    /// <summary>
    /// Holds header strings, header tables, tests and requirements in memory. XML is built from
    /// them only when a log is written.
    /// </summary>
    public class Logwriter
    {
        private XmlDocument xLogFile;
        private XmlElement xRootNode;

        internal List<Test> Tests;
        private List<Requirement> Requirements;


        /// <summary>
        /// Legalese message that appears at the top of the log 
        /// </summary>
        public string LegalMessage;
        public string ToolName;
        public string ToolVersion;
        public string TestExecutionDate;
        public string Copyright;

        private List<HeaderKeyValueTable> HeaderKeyValuesTables;

        public string ExecutionResult
        {
            get
            {
                return GetExecutionResult();
            }
        }






        public Logwriter()
        {
            Initialize();
        }


        /// <summary>
        /// Prepare member objects for consumption.
        /// </summary>
        private void Initialize()
        {
            //Create empty XML document.
            this.xLogFile = new XmlDocument();
            // The root element is created once and reused. Each regeneration empties it rather
            // than replacing it.
            xRootNode = xLogFile.CreateElement("LogFile");
            xLogFile.AppendChild(xRootNode);

            Tests = new List<Test>();
            Requirements = new List<Requirement>();
            HeaderKeyValuesTables = new List<HeaderKeyValueTable>();


            //Set Tool Information fields to empty strings.
            LegalMessage = ToolName = ToolVersion = TestExecutionDate = Copyright = string.Empty;
        }

        /// <summary>
        /// Rebuild the XML document and save it to disk.
        /// </summary>
        public void WriteXmlLogFile(string FilePath)
        {
            // Rebuilt on every write, so the file reflects the current state, including anything
            // added since an earlier write.
            RegenerateXmlDoc();

            //Write information to disk.
            xLogFile.Save(FilePath);
        }
        public void WriteHtmlLog(string FilePath)
        {
            RegenerateXmlDoc();
            // The HTML output is produced from the same freshly rebuilt document as the XML file.
            htmlLogWriter.WriteHtmlLog(xLogFile, FilePath);
        }
        





        private void RegenerateXmlDoc()
        {
            // Clears all children and attributes of the root, so repeated writes do not duplicate
            // sections.
            xRootNode.RemoveAll();

            //Create XML doc for logfile
            //Generate XmlTree headers
            //Write header to XmlTree
            XmlElement xHeaderStrings = Utilities.CreateXmlElement(xRootNode, "HeaderStrings");
            // Sections appear in call order: HeaderStrings, HeaderKeyValueTables, Tests,
            // Requirements.
            Utilities.CreateLeafLevelXmlElement(xHeaderStrings, "LegalMessage", LegalMessage, false);
            Utilities.CreateLeafLevelXmlElement(xHeaderStrings, "ToolName", ToolName, false);
            Utilities.CreateLeafLevelXmlElement(xHeaderStrings, "ToolVersion", ToolVersion, false);
            Utilities.CreateLeafLevelXmlElement(xHeaderStrings, "TestExecutionDate", TestExecutionDate, false);
            Utilities.CreateLeafLevelXmlElement(xHeaderStrings, "Copyright", Copyright, false);

            XmlElement xHeaderKeyValueTables = Utilities.CreateXmlElement(xRootNode, "HeaderKeyValueTables");

            foreach (HeaderKeyValueTable hKVT in HeaderKeyValuesTables)
            {
                hKVT.ToXml(xHeaderKeyValueTables);
            }


            //Iterate through all Tests and grab XmlTree content
            //Append Tests to tree
            XmlElement xTests = Utilities.CreateXmlElement(xRootNode, "Tests");
            foreach (Test aTest in Tests)
            {
                aTest.ToXml(xTests);
            }


            XmlElement xRequirements = Utilities.CreateXmlElement(xRootNode, "Requirements");
            foreach (Requirement aReq in Requirements)
            {
                aReq.ToXml(xRequirements);
            }
        }



        /// <summary>
        /// Add a Test object into the Logwriter environment and allow for 
        /// consumers to prepare tests and add them. In addition, return the added object reference.
        /// </summary>
        public Test AddTest(Test NewTest)
        {
            // No duplicate check. Adding the same Test twice writes it twice.
            Tests.Add(NewTest);
            return NewTest;
        }






        /// <summary>
        /// Allow the user to add properties as required, or retrieve the
        /// requirement if already added.
        /// </summary>
        public Requirement AddRequirement(string RequirementName = null, string RequirementDescription = null)
        {
            // A match needs both name and description to be equal, with null matching null. The
            // same name with a different description creates a new requirement.
            Requirement TempReq = (from req in Requirements where ((req.RequirementDescription == RequirementDescription) && (req.RequirementName == RequirementName)) select req).FirstOrDefault();
            if (TempReq == null)
            {
                // The ID is the list position at creation: the first requirement gets 0, the next
                // 1. Requirements are never removed, so IDs stay unique.
                TempReq = new Requirement(Requirements.Count, RequirementName, RequirementDescription);
                Requirements.Add(TempReq);
            }
            return TempReq;

        }

        /// <summary>
        /// Generate a KeyValueTable that will appear at the top of the log.
        /// </summary>
        public HeaderKeyValueTable AddKeyValueTable(string GroupName)
        {
            // No check on GroupName. Two tables may share a name and are both written.
            var kvt = new HeaderKeyValueTable(GroupName);
            this.HeaderKeyValuesTables.Add(kvt);
            return kvt;
        }

        private string GetExecutionResult()
        {
            // Failure takes precedence over warning. With no tests, or only messages and passes,
            // the result is "Pass".
            if (Tests.Where(t => t.FailureCount > 0).Count() > 0)
            {
                return "Fail";
            }
            else if (Tests.Where(t => t.WarningCount > 0).Count() > 0)
            {
                return "Warn";
            }
            else
            {
                return "Pass";
            }
        }





    }

    /// <summary>
    /// Created only through Logwriter.AddKeyValueTable, since the constructor is internal.
    /// </summary>
    public class HeaderKeyValueTable
    {
        public string TableName { get; private set; }

        public List<HeaderKeyValueRow> KeyValueRows { get; private set; }

        internal HeaderKeyValueTable(string TableName)
        {
            this.KeyValueRows = new List<HeaderKeyValueRow>();
            this.TableName = TableName;
        }

        public HeaderKeyValueRow AddKeyValueRow(string Key, string Value)
        {
            var hkvr = new HeaderKeyValueRow(Key, Value);
            this.KeyValueRows.Add(hkvr);
            return hkvr;
        }

        /// <summary>
        /// Create a XmlElement table consistent with this HeaderKeyValueTable
        /// </summary>
        internal void ToXml(XmlElement xParent)
        {
            XmlElement xHeaderTable = Utilities.CreateXmlElement(xParent, "HeaderKeyValueTable");
            XmlElement xRows = Utilities.CreateXmlElement(xHeaderTable, "KeyValueRows");

            xHeaderTable.SetAttribute("Name", this.TableName);

            foreach (HeaderKeyValueRow r in this.KeyValueRows)
            {
                r.ToXml(xRows);
            }
        }
    }

    /// <summary>
    /// A row holds a key, any number of values and optionally nested child rows.
    /// </summary>
    public class HeaderKeyValueRow
    {
        public string Key { get; private set; }
        public List<string> Values { get; private set; }
        private List<HeaderKeyValueRow> ChildKeyValueRows;

        internal HeaderKeyValueRow(string Key, string Value)
        { 
            this.Key = Key;
            this.Values = new List<string>();
            // A null Value leaves the row with no values rather than one empty value.
            if (Value != null)
            {
                this.Values.Add(Value);
            }
            this.ChildKeyValueRows = new List<HeaderKeyValueRow>();
        }

        public void AddValue(string ValueToAdd)
        {
            this.Values.Add(ValueToAdd);
        }

        /// <summary>
        /// The child row is nested under this row, and rows may nest to any depth.
        /// </summary>
        public HeaderKeyValueRow AddChildMessage(string Key, string Value)
        {
            var hkvr = new HeaderKeyValueRow(Key, Value);
            this.ChildKeyValueRows.Add(hkvr);
            return hkvr;
        }

        /// <summary>
        /// Create a XmlElement row consistent with this HeaderKeyValueRow
        /// </summary>
        internal void ToXml(XmlElement xParent)
        {
            XmlElement xHeaderRow = Utilities.CreateXmlElement(xParent, "KeyValueRow");
            xHeaderRow.SetAttribute("Key", this.Key);

            foreach (string v in this.Values)
            {
                Utilities.CreateLeafLevelXmlElement(xHeaderRow, "Value", v, false);
            }

            // The nested KeyValueRows element is written only when this row has children.
            if (ChildKeyValueRows.Count > 0)
            {
                XmlElement xSubKeyValueRows = Utilities.CreateXmlElement(xHeaderRow, "KeyValueRows");
                foreach (HeaderKeyValueRow r in ChildKeyValueRows)
                {
                    r.ToXml(xSubKeyValueRows);
                }
            }





        }






    }





}
