/*
 * Renders an XML test log into a standalone HTML report: inline CSS, a tool title and disclaimer,
 * a summary table with one row per test, the header key/value tables, then a section per test with
 * a counts table and one message table per test case. WriteHtmlLog stores the writer and the log
 * in two static fields that every private helper reads, so the helpers only work when called from
 * inside it after those fields are set. All markup builds up in a StringBuilder and is written to
 * the output path in one step at the end. Ids built from running counters link summary rows to
 * test sections and test-case rows to their message tables. HtmlTextWriter applies queued
 * attributes to the next tag it begins, which is why each AddAttribute or AddStyleAttribute call
 * sits just before its RenderBeginTag.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Xml;
using System.IO;
using System.Web.UI;

namespace Microsoft.VALMETRO
{
	/// <summary>Write xml to Html log file.</summary>
	internal static class htmlLogWriter
	{
		/// <summary>
		/// Shared by every helper below; it is replaced on each WriteHtmlLog call and still refers
		/// to the last writer once that call returns.
		/// </summary>
		static HtmlTextWriter htmlWriter;
		/// <summary>
		/// The log being rendered. Every XPath here is rooted at LogFile, so a document whose root
		/// element has another name makes all the loops find nothing.
		/// </summary>
		static XmlDocument xLogFile;
		
		public static void WriteHtmlLog( XmlDocument XmlLog, string OutputPath )
		{
			//set up writer and xml document
			StringBuilder sb = new StringBuilder();
			// Markup is kept in memory. If rendering throws partway, the output file has not been
			// opened yet, so an existing file at that path is left as it was.
			StringWriter stringWriter = new StringWriter( sb );
			htmlWriter = new HtmlTextWriter( stringWriter );
			// Must be assigned before GetHeaderItems runs, because that method reads this field.
			xLogFile = XmlLog;

			//Load Log data
			Dictionary<string,string> LogData = GetHeaderItems();
           

			//write html tag
			htmlWriter.RenderBeginTag( HtmlTextWriterTag.Html );

			//write header
			htmlWriter.RenderBeginTag( HtmlTextWriterTag.Head );
			// Written raw rather than through tag rendering, so it appears verbatim. It declares
			// UTF-8, which matches the StreamWriter default used at the end.
			htmlWriter.WriteLine( "<meta charset=\"utf-8\"/>" );
			// These class rules are used by the AddAttribute("class", ...) calls below: RST_ rules
			// style the summary and per-test count tables, MT_ rules the message tables, and KVT_
			// rules the header key/value tables. Renaming a rule means renaming its uses too.
			htmlWriter.RenderBeginTag( HtmlTextWriterTag.Style );
			htmlWriter.WriteLine( ".ToolName {width:80%;font-size:45px;text-align:center;margin-bottom:0px;margin-top:100px}" );
			htmlWriter.WriteLine( ".Copyright {width:80%;text-align:center;font-size:90%}" );
			htmlWriter.WriteLine( ".LegalDisclaimer {text-align:center;font-size:80%;width:80%;margin-top:30px;}" );
			htmlWriter.WriteLine( ".KVT_Group {margin-left:10%;clear:left}" );
			htmlWriter.WriteLine( ".KVT {font-size:18px;margin-top:30px;border-style:solid;border-width:thin;border-color:lightgray;border-radius:20px 20px;width:35%}" );
			htmlWriter.WriteLine( ".KVT_C1 {vertical-align: text-top;text-align:right;width:30%}" );
			htmlWriter.WriteLine( ".KVT_C2 {width: 20px; vertical-align: text-top;}" );
			htmlWriter.WriteLine( ".KVT_HR {line-height:200%;font-size:130%;border-bottom-style:solid;border-bottom-color:lightgrey;border-bottom-width:thin;}" );
			htmlWriter.WriteLine( ".RST {margin-top:20px;margin-bottom:50px;border-width: thin;border-style: solid;border-color: lightgray;border-radius: 20px 20px;}" );
			// Empty rule; the hr elements that carry this class get only browser defaults.
			htmlWriter.WriteLine( ".RST_hl {}" );
			htmlWriter.WriteLine( ".RST_Title {padding-left:40px;text-align:left;font-size:200%;margin-bottom:0px;margin-top:0px}" );
			htmlWriter.WriteLine( ".RST_Description {padding-left:40px;margin-bottom:30px;text-align:left;font-size:100%;width:80%}" );
			htmlWriter.WriteLine( ".RST_HR {text-align: center;border-width:thin;border-style:solid;font-size:130%;background-color:#ededed}" );
			htmlWriter.WriteLine( ".RST_Data_C1 {text-align:left;font-size:130%;border-width:thin;border-style:solid;padding-left:40px}" );
			htmlWriter.WriteLine( ".RST_Data_Cx {text-align:center;width:10%;border-width:thin;border-style:solid}" );
			htmlWriter.WriteLine( ".RST_Data_Sum {text-align:center;width:10%;border-width:thin;border-style:solid;font-size:130%;font-weight:bold;}" );
			htmlWriter.WriteLine( ".MT_hl {}" );          //Message table Horizontal line
			htmlWriter.WriteLine( ".MT_Title {font-size:170%;text-align:left}" );
			htmlWriter.WriteLine( ".MT {margin-top:20px;margin-bottom:80px;width:76%;margin-right:14%;border-width:thin;border-style:solid;border-color:lightgray;border-radius: 20px 20px;}" );
			htmlWriter.WriteLine( ".MT_HR {text-align:center;border-width:thin;border-style:solid;font-size:110%;background-color:#ededed}" );
			// pre-wrap keeps the line breaks and runs of spaces in message text as they appear in
			// the log.
			htmlWriter.WriteLine( ".MT_Message {text-align:center;border-width:thin;border-style:solid;font-size:110%;white-space:pre-wrap;}");
			// The first close ends the style element and the second ends head.
			htmlWriter.RenderEndTag();
			htmlWriter.RenderEndTag();

			//write body
			htmlWriter.AddStyleAttribute( "font-family", "Verdana" );
			htmlWriter.AddStyleAttribute( "margin-bottom", "300px" );
			htmlWriter.RenderBeginTag( HtmlTextWriterTag.Body );

			htmlWriter.AddStyleAttribute( "margin-left", "6%" );
			htmlWriter.AddStyleAttribute( "margin-right", "6%" );
			htmlWriter.RenderBeginTag( HtmlTextWriterTag.Div );

			//write test tool description
			WriteStringWithTag( HtmlTextWriterTag.Div, "ToolName", LogData["ToolName"] );
			WriteStringWithTag( HtmlTextWriterTag.Div, "Copyright", LogData["Copyright"] );
			WriteLegalDisclaimer( LogData["LegalMessage"] );

			//write results summary table
			WriteTestResultSummaryTable();

			//write header key value tables
			WriteHeaderKeyValueTables();

			//write results for each test case
			WriteTestCasesResults();

			htmlWriter.RenderEndTag(); //close main div
			htmlWriter.RenderEndTag(); //close body
			htmlWriter.RenderEndTag(); //close html

			//write xml to physical html file
			using( System.IO.StreamWriter outFile = new System.IO.StreamWriter( OutputPath ) )
			{
				// StreamWriter(path) creates or overwrites the file and writes UTF-8 by default.
				outFile.Write(stringWriter.ToString());
				outFile.Flush();
				outFile.Close();
			}
		}

		/// <summary>
		/// Backgrounds for failure, warning and pass cells and rows. Color_Message is the fallback
		/// for message types other than Pass, Failure or Warning.
		/// </summary>
		private static string Color_Fail = "#fbe4d5";
		private static string Color_Warn = "#fff2cc";
		private static string Color_Pass = "#e2efd9";
		private static string Color_Message = "#deeaf6";

		/// <summary>
		/// Renders a div holding a bold "Disclaimer" heading paragraph followed by a paragraph with
		/// the text; the final RenderEndTag closes the div.
		/// </summary>
		private static void WriteLegalDisclaimer( string DisclaimerText )
		{
			htmlWriter.AddAttribute( "class", "LegalDisclaimer" );
			htmlWriter.RenderBeginTag( HtmlTextWriterTag.Div );
			htmlWriter.RenderBeginTag( HtmlTextWriterTag.P );
			htmlWriter.RenderBeginTag( HtmlTextWriterTag.B );
			htmlWriter.WriteEncodedText( "Disclaimer" );
			htmlWriter.RenderEndTag(); //close bold
			htmlWriter.RenderEndTag(); //close P

			// These styles are queued before WriteStringWithTag, so they land on its paragraph.
			// That paragraph gets no class because null is passed.
			htmlWriter.AddStyleAttribute( "padding-left", "20px" );
			htmlWriter.AddStyleAttribute( "padding-right", "20px" );
			WriteStringWithTag( HtmlTextWriterTag.P, null, DisclaimerText );
			htmlWriter.RenderEndTag();
		}
		/// <summary>
		/// Numbers the tests from 0 in document order. WriteTestResultSummaryTable builds its
		/// #Test{n} links with the same start and order, so each link reaches the matching section.
		/// </summary>
		private static void WriteTestCasesResults()
		{
			int i = 0;
			foreach( XmlElement xTest in xLogFile.SelectNodes( "LogFile/Tests/Test" ) )
			{
				WriteTestResult( xTest, i );
				i++;
			}
		}
		/// <summary>
		/// Renders one test: a div with id Test{TableNumber}, a back link, the title and optional
		/// description, a counts table with one row per test case plus a Total row, then a message
		/// table per test case. Name and Description children are required; SelectSingleNode
		/// returns null when one is missing, and the .InnerText access then throws.
		/// </summary>
		private static void WriteTestResult( XmlElement xTest, int TableNumber )
		{
			string[] ColumnNames = { "Test Case Name", "Total", "Pass", "Fail", "Warning", "Pass Rate" };

			string Description = xTest.SelectSingleNode( "Description" ).InnerText;
			int TotalMessages;
			int PassCount;
			int FailCount;
			int WarnCount;
			int TestCaseNumber = 0;

			// This div stays open for the whole method and is closed by its last RenderEndTag.
			htmlWriter.AddStyleAttribute( "margin-top", "150px" );
			htmlWriter.AddAttribute( "id", string.Format( Utilities.GetFormatProvider(), "Test{0}", TableNumber ) );
			htmlWriter.RenderBeginTag( HtmlTextWriterTag.Div );
			htmlWriter.AddStyleAttribute( "font-size", "60%" );
			// Points at the id given to the table in WriteTestResultSummaryTable.
			htmlWriter.AddAttribute( "href", "#ResultsSummaryTable" );
			htmlWriter.RenderBeginTag( HtmlTextWriterTag.A );
			htmlWriter.WriteEncodedText( "Back to summary" );
			htmlWriter.RenderEndTag();

			htmlWriter.AddAttribute( "class", "RST_hl" );
			htmlWriter.RenderBeginTag( HtmlTextWriterTag.Hr );
			htmlWriter.RenderEndTag();

			htmlWriter.AddAttribute( "class", "RST_Title" );
			htmlWriter.AddStyleAttribute( "padding-top", "20px" );
			htmlWriter.RenderBeginTag( HtmlTextWriterTag.P );
			htmlWriter.WriteEncodedText( string.Format( Utilities.GetFormatProvider(), "{0}", xTest.SelectSingleNode( "Name" ).InnerText ) );
			// A second paragraph opens inside the title paragraph, and the description, if any,
			// nests inside it. The two closes after the if block end this inner paragraph and then
			// the title paragraph.
			htmlWriter.RenderBeginTag( HtmlTextWriterTag.P );


			// An empty or whitespace-only description skips its paragraph, but the enclosing
			// paragraphs still open and close.
			if( !string.IsNullOrWhiteSpace( Description ) )
			{
				htmlWriter.AddAttribute( "class", "RST_Description" );
				htmlWriter.RenderBeginTag( HtmlTextWriterTag.P );
				htmlWriter.WriteEncodedText( Description );
				htmlWriter.RenderEndTag();
			}

			htmlWriter.RenderEndTag();
			htmlWriter.RenderEndTag();

			htmlWriter.AddAttribute( "class", "RST_hl" );
			htmlWriter.RenderBeginTag( HtmlTextWriterTag.Hr );
			htmlWriter.RenderEndTag();

			htmlWriter.AddAttribute( "class", "RST" );
			htmlWriter.RenderBeginTag( HtmlTextWriterTag.Table );
			htmlWriter.RenderBeginTag( HtmlTextWriterTag.Thead );
			htmlWriter.RenderBeginTag( HtmlTextWriterTag.Tr );

			// Header order must match the data cells written for each row: name, total, pass,
			// fail, warning, pass rate.
			foreach( string s in ColumnNames )
			{
				htmlWriter.AddAttribute( "class", "RST_HR" );
				htmlWriter.RenderBeginTag( HtmlTextWriterTag.Th );
				htmlWriter.WriteEncodedText( s );
				htmlWriter.RenderEndTag();
			}

			htmlWriter.RenderEndTag(); //close TR
			htmlWriter.RenderEndTag(); //close THEAD

			htmlWriter.RenderBeginTag( HtmlTextWriterTag.Tbody );

			// write Table test case count numbers
			foreach( XmlElement xTestCase in xTest.SelectNodes( "TestCases/TestCase" ) )
			{
				// GetAttribute returns an empty string for a missing attribute. int.Parse then
				// throws FormatException, and the whole report stops with nothing written.
				PassCount = int.Parse( xTestCase.GetAttribute( "PassCount" ), Utilities.GetFormatProvider() );
				FailCount = int.Parse( xTestCase.GetAttribute( "FailureCount" ), Utilities.GetFormatProvider() );
				WarnCount = int.Parse( xTestCase.GetAttribute( "WarningCount" ), Utilities.GetFormatProvider() );
				TotalMessages = PassCount + FailCount + WarnCount;
				// Warnings are left out of the pass rate. For example, PassCount 8, FailureCount 2
				// and WarningCount 5 give a Total of 15 and a rate of 8 / 10 = 0.8, shown by "P1"
				// as 80.0 with a percent sign. When pass and fail are both 0, the float division
				// is 0/0 and yields NaN, which is what the cell shows.
				float PassRate = Convert.ToSingle( PassCount ) / Convert.ToSingle( FailCount + PassCount );

				htmlWriter.RenderBeginTag( HtmlTextWriterTag.Tr );
				htmlWriter.AddAttribute( "class", "RST_Data_C1" );
				htmlWriter.RenderBeginTag( HtmlTextWriterTag.Td );
				// Links to this test case's message table. The second loop below builds the id
				// Test{t}TestCase{c} the same way, after resetting TestCaseNumber to 0 and walking
				// the same XPath.
				htmlWriter.AddAttribute( "href", string.Format( Utilities.GetFormatProvider(), "#Test{0}TestCase{1}", TableNumber, TestCaseNumber ) );
				htmlWriter.RenderBeginTag( HtmlTextWriterTag.A );
				htmlWriter.WriteEncodedText( xTestCase.SelectSingleNode( "TestcaseName" ).InnerText );
				htmlWriter.RenderEndTag(); //Close A
				htmlWriter.RenderEndTag(); //Close TD


				htmlWriter.AddAttribute( "class", "RST_Data_Cx" );
				htmlWriter.RenderBeginTag( HtmlTextWriterTag.Td );
				htmlWriter.WriteEncodedText( TotalMessages.ToString( Utilities.GetFormatProvider() ) );
				htmlWriter.RenderEndTag(); //Close TD

				htmlWriter.AddAttribute( "class", "RST_Data_Cx" );
				htmlWriter.RenderBeginTag( HtmlTextWriterTag.Td );
				htmlWriter.WriteEncodedText( PassCount.ToString( Utilities.GetFormatProvider() ) );
				htmlWriter.RenderEndTag(); //Close TD

				// The style is queued with the class just before the tag, so it applies only to
				// the fail cell. HtmlTextWriter clears queued attributes when a tag begins, so
				// nothing carries over to the next cell.
				if (FailCount > 0)
					htmlWriter.AddStyleAttribute("background-color", Color_Fail);

				htmlWriter.AddAttribute( "class", "RST_Data_Cx" );
				htmlWriter.RenderBeginTag( HtmlTextWriterTag.Td );
				htmlWriter.WriteEncodedText( FailCount.ToString( Utilities.GetFormatProvider() ) );
				htmlWriter.RenderEndTag(); //Close TD

				if (WarnCount > 0)
					htmlWriter.AddStyleAttribute("background-color", Color_Warn);

				htmlWriter.AddAttribute( "class", "RST_Data_Cx" );
				htmlWriter.RenderBeginTag( HtmlTextWriterTag.Td );
				htmlWriter.WriteEncodedText( WarnCount.ToString(Utilities.GetFormatProvider()));
				htmlWriter.RenderEndTag();
				// The pass-rate cell turns fail-colored when there is any failure and pass-colored
				// otherwise; warnings never change its color.
				htmlWriter.AddStyleAttribute("background-color", FailCount > 0?Color_Fail:Color_Pass);
	
				htmlWriter.AddAttribute( "class", "RST_Data_Cx" );
				htmlWriter.RenderBeginTag( HtmlTextWriterTag.Td );
				htmlWriter.WriteEncodedText( PassRate.ToString( "P1", Utilities.GetFormatProvider() ) );
				htmlWriter.RenderEndTag(); //Close TD

				htmlWriter.RenderEndTag();//Close TR



				TestCaseNumber++;
			}

			// Write overall counts
			PassCount = int.Parse( xTest.GetAttribute( "PassCount" ), Utilities.GetFormatProvider() );
			FailCount = int.Parse( xTest.GetAttribute( "FailureCount" ), Utilities.GetFormatProvider() );
			WarnCount = int.Parse( xTest.GetAttribute( "WarningCount" ), Utilities.GetFormatProvider() );
			TotalMessages = PassCount + FailCount + WarnCount;
			float OverallPassRate = Convert.ToSingle( PassCount) / Convert.ToSingle( FailCount + PassCount);

			htmlWriter.RenderBeginTag( HtmlTextWriterTag.Tr );
			htmlWriter.AddAttribute( "class", "RST_Data_C1" );
			// Queued together with the class for the "Total" label cell only.
			htmlWriter.AddStyleAttribute( "padding-right", "5px" );
			htmlWriter.AddStyleAttribute( "font-weight", "bold" );
			htmlWriter.AddStyleAttribute( "text-align", "right" );
			htmlWriter.RenderBeginTag( HtmlTextWriterTag.Td );
			htmlWriter.WriteEncodedText( "Total" );
			htmlWriter.RenderEndTag(); //Close TD


			htmlWriter.AddAttribute( "class", "RST_Data_Sum" );
			htmlWriter.RenderBeginTag( HtmlTextWriterTag.Td );
			htmlWriter.WriteEncodedText( TotalMessages.ToString( Utilities.GetFormatProvider() ) );
			htmlWriter.RenderEndTag(); //Close TD

			htmlWriter.AddAttribute( "class", "RST_Data_Sum" );
			htmlWriter.RenderBeginTag( HtmlTextWriterTag.Td );
			htmlWriter.WriteEncodedText( PassCount.ToString( Utilities.GetFormatProvider() ) );
			htmlWriter.RenderEndTag(); //Close TD

			// Class and conditional background are both queued and apply to the same cell.
			htmlWriter.AddAttribute( "class", "RST_Data_Sum" );
			if (FailCount > 0)
				htmlWriter.AddStyleAttribute("background-color", Color_Fail);

			htmlWriter.RenderBeginTag( HtmlTextWriterTag.Td );
			htmlWriter.WriteEncodedText( FailCount.ToString( Utilities.GetFormatProvider() ) );
			htmlWriter.RenderEndTag(); //Close TD
		
			htmlWriter.AddAttribute( "class", "RST_Data_Sum" );
			if (WarnCount > 0)
				htmlWriter.AddStyleAttribute("background-color", Color_Warn);

			htmlWriter.RenderBeginTag( HtmlTextWriterTag.Td );
			htmlWriter.WriteEncodedText( WarnCount.ToString(Utilities.GetFormatProvider() ));
			htmlWriter.RenderEndTag();
			htmlWriter.AddAttribute( "class", "RST_Data_Sum" );
			htmlWriter.AddStyleAttribute("background-color", FailCount > 0?Color_Fail:Color_Pass);

			htmlWriter.RenderBeginTag( HtmlTextWriterTag.Td );
			htmlWriter.WriteEncodedText( OverallPassRate.ToString( "P1", Utilities.GetFormatProvider() ) );
			htmlWriter.RenderEndTag(); //Close TD

			htmlWriter.RenderEndTag();//Close TR



			htmlWriter.RenderEndTag(); //Close TBODY
			htmlWriter.RenderEndTag(); //Close Table

			// Reset so the message table ids match the links written in the first case loop.
			TestCaseNumber = 0;
			foreach( XmlElement xTestCase in xTest.SelectNodes( "TestCases/TestCase" ) )
			{
				// Per-test-case block: a rule, title and description, another rule, then the
				// message table. The block closes at the end of each iteration.
				htmlWriter.AddStyleAttribute( "margin-left", "6%" );
				htmlWriter.RenderBeginTag( HtmlTextWriterTag.Div );

				htmlWriter.AddAttribute( "class", "MT_hl" );
				htmlWriter.RenderBeginTag( HtmlTextWriterTag.Hr );
				htmlWriter.RenderEndTag();

				htmlWriter.AddStyleAttribute( "padding-left", "40px" );
				htmlWriter.AddStyleAttribute( "width", "80%" );
				htmlWriter.RenderBeginTag( HtmlTextWriterTag.Div );
				htmlWriter.AddAttribute( "class", "MT_Title" );
				htmlWriter.RenderBeginTag( HtmlTextWriterTag.P );
				htmlWriter.WriteEncodedText( xTestCase.SelectSingleNode( "TestcaseName" ).InnerText );
				htmlWriter.RenderEndTag();
				// The description is written as plain text inside the title div, after the title
				// paragraph. TestcaseName and TestcaseDescription children are both required.
				htmlWriter.WriteEncodedText( xTestCase.SelectSingleNode( "TestcaseDescription" ).InnerText );
				htmlWriter.RenderEndTag();

				htmlWriter.AddAttribute( "class", "MT_hl" );
				htmlWriter.RenderBeginTag( HtmlTextWriterTag.Hr );
				htmlWriter.RenderEndTag();

				htmlWriter.AddAttribute( "class", "MT" );
				// Target of the #Test{t}TestCase{c} links in the counts table rows.
				htmlWriter.AddAttribute( "id", string.Format( Utilities.GetFormatProvider(), "Test{0}TestCase{1}", TableNumber, TestCaseNumber ) );
				htmlWriter.RenderBeginTag( HtmlTextWriterTag.Table );
				htmlWriter.RenderBeginTag( HtmlTextWriterTag.Thead );

				htmlWriter.AddAttribute( "class", "MT_HR" );
				htmlWriter.RenderBeginTag( HtmlTextWriterTag.Tr );
				htmlWriter.AddStyleAttribute( "width", "10%" );
				htmlWriter.RenderBeginTag( HtmlTextWriterTag.Th );
				htmlWriter.WriteEncodedText( "Message Type" );
				htmlWriter.RenderEndTag(); //Close TH
				htmlWriter.RenderBeginTag( HtmlTextWriterTag.Th );
				htmlWriter.WriteEncodedText( "Message" );
				htmlWriter.RenderEndTag(); //Close TH
				htmlWriter.RenderEndTag(); //Close TR
				htmlWriter.RenderEndTag(); //Close THEAD


				htmlWriter.RenderBeginTag( HtmlTextWriterTag.Tbody );
				foreach( XmlElement xMessage in xTestCase.SelectNodes( "Messages/Message" ) )
				{
					// The background is queued before the row tag, so it colors the whole row.
					// Matching is exact and case-sensitive; any other value, including a missing
					// Type, falls to Color_Message.
					switch( xMessage.GetAttribute( "Type" ) )
					{
					case "Pass":
						htmlWriter.AddStyleAttribute( "background-color", Color_Pass );
						break;
					case "Failure":
						htmlWriter.AddStyleAttribute( "background-color", Color_Fail );
						break;
					case "Warning":
						htmlWriter.AddStyleAttribute( "background-color", Color_Warn );
						break;
					default:
						htmlWriter.AddStyleAttribute( "background-color", Color_Message );
						break;
					}

					htmlWriter.RenderBeginTag( HtmlTextWriterTag.Tr );
					htmlWriter.AddAttribute( "class", "MT_Message" );
					htmlWriter.AddStyleAttribute( "font-size", "80%" );
					htmlWriter.AddStyleAttribute( "font-weight", "bold" );
					htmlWriter.RenderBeginTag( HtmlTextWriterTag.Td );
					// The raw Type text becomes the label, so an unrecognised type still shows its
					// own name.
					htmlWriter.WriteEncodedText( xMessage.GetAttribute( "Type" ) );
					htmlWriter.RenderEndTag();
					htmlWriter.AddAttribute( "class", "MT_Message" );
					htmlWriter.AddStyleAttribute( "text-align", "left" );
					htmlWriter.AddStyleAttribute( "padding-left", "10px" );
					htmlWriter.RenderBeginTag( HtmlTextWriterTag.Td );
					// Message text is the Value attribute of the ResolvedMessage child, so that
					// child must be present for the cast and the call.
					htmlWriter.WriteEncodedText( ((XmlElement)(xMessage.SelectSingleNode( "ResolvedMessage" ))).GetAttribute( "Value" ) );
					htmlWriter.RenderEndTag(); //Close TD
					htmlWriter.RenderEndTag(); //Close TR
				}



				htmlWriter.RenderEndTag(); //Close TBODY
				htmlWriter.RenderEndTag(); //Close Details table
				htmlWriter.RenderEndTag(); //close MT_Div

				TestCaseNumber++;
			}

			// Closes the Test{n} div opened at the start of this method.
			htmlWriter.RenderEndTag(); //Close Div
		}
		/// <summary>
		/// Renders one element with encoded text. A null class name skips the class attribute, and
		/// any attributes the caller queued beforehand also land on this tag.
		/// </summary>
		private static void WriteStringWithTag( HtmlTextWriterTag TagType, string StyleClassName, string s )
		{
			if( StyleClassName != null )
				htmlWriter.AddAttribute( "class", StyleClassName );
			htmlWriter.RenderBeginTag( TagType );
			htmlWriter.WriteEncodedText( s );
			htmlWriter.RenderEndTag();
		}
		/// <summary>
		/// Builds the summary table: one row per test linking to #Test{n}, then a Total row from
		/// running sums. Its id ResultsSummaryTable is the target of each section's "Back to
		/// summary" link.
		/// </summary>
		private static void WriteTestResultSummaryTable()
		{
			string[] TestResultColumns = { "Test Name", "Total", "Pass", "Fail", "Warning", "Pass Rate" };

			int ResultTotalMessages;
			int ResultPassCount;
			int ResultFailCount;
			int ResultWarnCount;
			int ResultAllTotal = 0;
			int ResultAllFail = 0;
			int ResultAllWarn = 0;
			int ResultAllPass = 0;
			int TableNumberReference = 0;
			float PassRate;

			htmlWriter.AddStyleAttribute( "margin-top", "50px" );
			htmlWriter.RenderBeginTag( HtmlTextWriterTag.Div );

			htmlWriter.RenderBeginTag( HtmlTextWriterTag.Hr );
			htmlWriter.RenderEndTag();
			htmlWriter.AddAttribute( "class", "RST_Title" );
			htmlWriter.RenderBeginTag( HtmlTextWriterTag.P );
			htmlWriter.WriteEncodedText( "Summary of Test Results" );
			htmlWriter.RenderEndTag();

			htmlWriter.RenderBeginTag( HtmlTextWriterTag.Hr );
			htmlWriter.RenderEndTag();

			htmlWriter.AddAttribute( "class", "RST" );
			htmlWriter.AddAttribute( "id", "ResultsSummaryTable" );
			htmlWriter.RenderBeginTag( HtmlTextWriterTag.Table );
			htmlWriter.RenderBeginTag( HtmlTextWriterTag.Thead );
			htmlWriter.RenderBeginTag( HtmlTextWriterTag.Tr );

			foreach( string s in TestResultColumns )
			{
				htmlWriter.AddAttribute( "class", "RST_HR" );
				htmlWriter.RenderBeginTag( HtmlTextWriterTag.Th );
				htmlWriter.WriteEncodedText( s );
				htmlWriter.RenderEndTag();
			}
			htmlWriter.RenderEndTag();
			htmlWriter.RenderEndTag();

			htmlWriter.RenderBeginTag( HtmlTextWriterTag.Tbody );
			foreach( XmlElement xTest in xLogFile.SelectNodes( "LogFile/Tests/Test" ) )
			{
				// Each of these lines parses one test's count, keeps it for this row and adds it
				// to the running total in a single expression.
				ResultAllPass += ResultPassCount = int.Parse( xTest.GetAttribute( "PassCount" ), Utilities.GetFormatProvider() );
				ResultAllFail += ResultFailCount = int.Parse( xTest.GetAttribute( "FailureCount" ), Utilities.GetFormatProvider() );
				ResultAllWarn += ResultWarnCount = int.Parse( xTest.GetAttribute( "WarningCount" ), Utilities.GetFormatProvider() );
				ResultAllTotal += ResultTotalMessages = ResultPassCount + ResultFailCount + ResultWarnCount;
				// Same rule as the per-test tables: warnings are excluded, and 0 pass with 0 fail
				// gives NaN.
				PassRate = Convert.ToSingle( ResultPassCount ) / Convert.ToSingle( ResultFailCount + ResultPassCount );

				htmlWriter.RenderBeginTag( HtmlTextWriterTag.Tr );
				htmlWriter.AddAttribute( "class", "RST_Data_C1" );
				htmlWriter.RenderBeginTag( HtmlTextWriterTag.Td );
				htmlWriter.AddAttribute( "href", string.Format( Utilities.GetFormatProvider(), "#Test{0}", TableNumberReference ) );
				htmlWriter.RenderBeginTag( HtmlTextWriterTag.A );
				htmlWriter.WriteEncodedText( xTest.SelectSingleNode( "Name" ).InnerText );
				htmlWriter.RenderEndTag(); //Close A
				// Incremented after the href is built, so the first test links to #Test0, matching
				// WriteTestCasesResults counting from 0.
				TableNumberReference++;
				htmlWriter.RenderEndTag(); //Close TD

				htmlWriter.AddAttribute( "class", "RST_Data_Cx" );
				htmlWriter.RenderBeginTag( HtmlTextWriterTag.Td );
				htmlWriter.WriteEncodedText( ResultTotalMessages.ToString( Utilities.GetFormatProvider() ) );
				htmlWriter.RenderEndTag(); //Close TD

				htmlWriter.AddAttribute( "class", "RST_Data_Cx" );
				htmlWriter.RenderBeginTag( HtmlTextWriterTag.Td );
				htmlWriter.WriteEncodedText( ResultPassCount.ToString( Utilities.GetFormatProvider() ) );
				htmlWriter.RenderEndTag(); //Close TD

				if (ResultFailCount > 0)
					htmlWriter.AddStyleAttribute("background-color", Color_Fail);

				htmlWriter.AddAttribute( "class", "RST_Data_Cx" );
				htmlWriter.RenderBeginTag( HtmlTextWriterTag.Td );
				htmlWriter.WriteEncodedText( ResultFailCount.ToString( Utilities.GetFormatProvider() ) );
				htmlWriter.RenderEndTag(); //Close TD

				if( ResultWarnCount > 0 )
					htmlWriter.AddStyleAttribute( "background-color", Color_Warn );
					
				htmlWriter.AddAttribute( "class", "RST_Data_Cx" );
				htmlWriter.RenderBeginTag( HtmlTextWriterTag.Td );
				htmlWriter.WriteEncodedText( ResultWarnCount.ToString( Utilities.GetFormatProvider() ) );
				htmlWriter.RenderEndTag();

				htmlWriter.AddStyleAttribute("background-color", ResultFailCount > 0 ? Color_Fail : Color_Pass );
				htmlWriter.AddAttribute("class", "RST_Data_Cx");
				htmlWriter.RenderBeginTag(HtmlTextWriterTag.Td);
				htmlWriter.WriteEncodedText(PassRate.ToString("P1", Utilities.GetFormatProvider()));
				htmlWriter.RenderEndTag(); //Close TD

				htmlWriter.RenderEndTag(); //Close TR
			}

			// The overall rate comes from the summed counts, not an average of per-test rates. For
			// example, tests with 9 pass / 1 fail and 1 pass / 9 fail give 10 / 20 = 50.0%. With
			// no tests both sums are 0 and the result is NaN.
			PassRate = Convert.ToSingle( ResultAllPass ) / Convert.ToSingle( ResultAllFail + ResultAllPass );

			htmlWriter.RenderBeginTag( HtmlTextWriterTag.Tr );
			htmlWriter.AddAttribute( "class", "RST_Data_C1" );
			htmlWriter.AddStyleAttribute( "padding-right", "5px" );
			htmlWriter.AddStyleAttribute( "font-weight", "bold" );
			htmlWriter.AddStyleAttribute( "text-align", "right" );
			htmlWriter.RenderBeginTag( HtmlTextWriterTag.Td );
			htmlWriter.WriteEncodedText( "Total" );
			htmlWriter.RenderEndTag(); //Close TD


			htmlWriter.AddAttribute( "class", "RST_Data_Sum" );
			htmlWriter.RenderBeginTag( HtmlTextWriterTag.Td );
			htmlWriter.WriteEncodedText( ResultAllTotal.ToString( Utilities.GetFormatProvider() ) );
			htmlWriter.RenderEndTag(); //Close TD

			htmlWriter.AddAttribute( "class", "RST_Data_Sum" );
			htmlWriter.RenderBeginTag( HtmlTextWriterTag.Td );
			htmlWriter.WriteEncodedText( ResultAllPass.ToString( Utilities.GetFormatProvider() ) );
			htmlWriter.RenderEndTag(); //Close TD

			htmlWriter.AddAttribute( "class", "RST_Data_Sum" );
			if( ResultAllFail > 0 )
				htmlWriter.AddStyleAttribute( "background-color", Color_Fail );
			htmlWriter.RenderBeginTag( HtmlTextWriterTag.Td );
			htmlWriter.WriteEncodedText( ResultAllFail.ToString( Utilities.GetFormatProvider() ) );
			htmlWriter.RenderEndTag(); //Close TD

			htmlWriter.AddAttribute( "class", "RST_Data_Sum" );
			if( ResultAllWarn > 0 )
				htmlWriter.AddStyleAttribute( "background-color", Color_Warn );
			htmlWriter.RenderBeginTag( HtmlTextWriterTag.Td );
			htmlWriter.WriteEncodedText( ResultAllWarn.ToString( Utilities.GetFormatProvider() ) );
			htmlWriter.RenderEndTag();

			htmlWriter.AddAttribute( "class", "RST_Data_Sum" );
			htmlWriter.AddStyleAttribute( "background-color", ResultAllFail > 0 ? Color_Fail : Color_Pass );
			
			htmlWriter.RenderBeginTag( HtmlTextWriterTag.Td );
			htmlWriter.WriteEncodedText( PassRate.ToString( "P1", Utilities.GetFormatProvider() ) );
			htmlWriter.RenderEndTag(); //Close TD

			htmlWriter.RenderEndTag();//Close TR

			htmlWriter.RenderEndTag(); //Close TBODY
			htmlWriter.RenderEndTag(); //Close Table
			htmlWriter.RenderEndTag(); //Close Div
		}
		/// <summary>
		/// Wraps every HeaderKeyValueTable in one group div. This method opens and closes each
		/// table element, and WriteHeaderKeyValueTable only fills it, so that helper must not
		/// render the table tag itself.
		/// </summary>
		private static void WriteHeaderKeyValueTables()
		{
			htmlWriter.AddAttribute( "class", "KVT_Group" );
			htmlWriter.RenderBeginTag( HtmlTextWriterTag.Div );

			foreach( XmlElement xTable in xLogFile.SelectNodes( "LogFile/HeaderKeyValueTables/HeaderKeyValueTable" ) )
			{
				htmlWriter.AddAttribute( "class", "KVT" );
				htmlWriter.RenderBeginTag( HtmlTextWriterTag.Table );
				WriteHeaderKeyValueTable( xTable );
				htmlWriter.RenderEndTag();
			}
			htmlWriter.RenderEndTag();
		}
		/// <summary>
		/// Writes a thead with the table's Name attribute as a heading across three columns, then a
		/// tbody with one row per KeyValueRow: key, colon and value cells.
		/// </summary>
		private static void WriteHeaderKeyValueTable( XmlElement xHeaderTable )
		{
			htmlWriter.RenderBeginTag( HtmlTextWriterTag.Thead );
			htmlWriter.RenderBeginTag( HtmlTextWriterTag.Tr );
			htmlWriter.AddAttribute( "class", "KVT_HR" );
			// colspan 3 matches the three cells that each body row writes.
			htmlWriter.AddAttribute( "colspan", "3" );
			htmlWriter.RenderBeginTag( HtmlTextWriterTag.Th );
			htmlWriter.WriteEncodedText( xHeaderTable.GetAttribute( "Name" ) );
			htmlWriter.RenderEndTag(); //Close table name TH
			htmlWriter.RenderEndTag();
			htmlWriter.RenderEndTag();

			htmlWriter.RenderBeginTag( HtmlTextWriterTag.Tbody );

			//Create each row
			foreach( XmlElement xRow in xHeaderTable.SelectNodes( "KeyValueRows/KeyValueRow" ) )
			{
				htmlWriter.RenderBeginTag( HtmlTextWriterTag.Tr );
				htmlWriter.AddAttribute( "class", "KVT_C1" );
				htmlWriter.RenderBeginTag( HtmlTextWriterTag.Td );
				htmlWriter.WriteEncodedText( xRow.GetAttribute( "Key" ) );
				htmlWriter.RenderEndTag(); //Close KVT

				XmlNodeList ValueNodes = xRow.SelectNodes( "Value" );

				htmlWriter.AddAttribute( "class", "KVT_C2" );
				htmlWriter.RenderBeginTag( HtmlTextWriterTag.Td );
				htmlWriter.WriteEncodedText( ":" );
				htmlWriter.RenderEndTag(); //Close KVT
				// An empty cell is still written, so every row keeps three cells.
				if( ValueNodes.Count == 0 ) //blank
				{
					htmlWriter.RenderBeginTag( HtmlTextWriterTag.Td );
					htmlWriter.RenderEndTag(); //Close KVT
				}
				else
				{
					htmlWriter.RenderBeginTag( HtmlTextWriterTag.Td );
					// Several Value children share one cell, separated by line breaks; no break
					// follows the last value.
					for( int i = 0; i < ValueNodes.Count; i++ )
					{
						htmlWriter.WriteEncodedText( ValueNodes[i].InnerText );
						if( i < ValueNodes.Count - 1 )
							htmlWriter.WriteBreak();
					}
					htmlWriter.RenderEndTag(); //Close KVT
				}
				// Closes the row.
				htmlWriter.RenderEndTag();
			}

			// Closes the tbody; the thead was closed before it opened.
			htmlWriter.RenderEndTag();
		}
		/// <summary>
		/// Maps each child element name under HeaderStrings to its text. If a name repeats, the
		/// first occurrence wins and later ones are ignored. Keys use the default case-sensitive
		/// comparer.
		/// </summary>
		private static Dictionary<string, string> GetHeaderItems()
		{
			Dictionary<string, string> Items = new Dictionary<string, string>();

			//Load HeaderStrings
			foreach( XmlElement xString in xLogFile.SelectNodes( "LogFile/HeaderStrings/*" ) )
			{
				if( !Items.ContainsKey( xString.Name ) )
					Items.Add( xString.Name, xString.InnerText );
			}

            return Items;
		}
	}
}
