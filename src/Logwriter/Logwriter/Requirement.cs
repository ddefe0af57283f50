/*
 * Describes one requirement with a numeric ID, which Logwriter.AddRequirement assigns from the
 * list count (0, 1, 2…) and test cases cite in their XML.
 */
using System.Xml;

namespace Microsoft.VALMETRO
{
    public class Requirement
    {
        public string RequirementName { get; internal set; }
        public string RequirementDescription { get; internal set; }
        public int RequirementID { get; internal set; }

        /// <summary>
        /// With this constructor private and the other internal, only code in this assembly can
        /// create a Requirement.
        /// </summary>
        private Requirement()
        {

        }

        internal Requirement(int RequirementID, string RequirementName, string RequirementDescription)
        {
            this.RequirementID = RequirementID;
            this.RequirementName = RequirementName;
            this.RequirementDescription = RequirementDescription;
        }

        internal void ToXml(XmlElement xParent)
        {
            //Create our element
            XmlElement xRequirement = Utilities.CreateXmlElement(xParent, "Requirement");
            // Uses the same provider as Testcase's RequirementID attribute, so the two strings
            // match.
            xRequirement.SetAttribute("RequirementID", this.RequirementID.ToString(Utilities.GetFormatProvider()));
            Utilities.CreateLeafLevelXmlElement(xRequirement, "Name", this.RequirementName, false);
            Utilities.CreateLeafLevelXmlElement(xRequirement, "Description", this.RequirementDescription, false);
        }




    }
}
