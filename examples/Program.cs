/*
 * Builds a sample test report and saves it as XML and HTML files in a folder named on the command
 * line. Main fills one Logwriter with header fields, a key/value table, requirements, tests and
 * test cases, then writes both files. It then passes the file paths and the execution result to a
 * separate Log.LogWriter set to the same folder.
 */
using System;
using System.IO;
using Microsoft.VALMETRO;

namespace Example
{
    /// <summary>
    /// Builds a small test log and writes it as log.xml and log.html into the folder given as the one argument.
    /// </summary>
    public static class Program
    {
        public static int Main(string[] args)
        {
            // Any argument count other than one prints the usage line and returns 1 before any
            // folder is created.
            if (args.Length != 1)
            {
                Console.WriteLine("usage: mono Example.exe OUTPUT_FOLDER");
                return 1;
            }
            // The path is made absolute, so the joined output paths below are absolute;
            // CreateDirectory leaves an existing folder as it is.
            string Folder = Path.GetFullPath(args[0]);
            Directory.CreateDirectory(Folder);

            Log.LogWriter lw = new Log.LogWriter(true, true);
            lw.setfileLocation(Folder);

            Logwriter log = new Logwriter();
            log.ToolName = "Example Validation Tool";
            log.ToolVersion = "1.0.0";
            log.TestExecutionDate = DateTime.Now.ToString("yyyy-MM-dd");
            log.Copyright = "Copyright (c) Example";
            log.LegalMessage = "This report is provided as is.";

            HeaderKeyValueTable Device = log.AddKeyValueTable("System Under Test");
            // The chained calls act on the row just returned, so the Device row holds both meter
            // names.
            Device.AddKeyValueRow("Device", "Meter A").AddValue("Meter B");
            Device.AddKeyValueRow("Firmware", "2.4").AddChildMessage("Build", "2.4.117");

            Requirement Voltage = log.AddRequirement("REQ-1", "Voltage stays within range");

            Test Power = log.AddTest(new Test("Power", "Power supply checks"));
            // Both Power cases link to the same Voltage requirement, while REQ-2 is created inline
            // for Echo.
            Testcase Idle = Power.AddTestCase(new Testcase(Voltage, "Idle voltage", "Voltage with no load"));
            Idle.AddMessage("Measuring the idle voltage");
            Idle.AddPass(new Pass("Voltage {0:F2} V is within {1} V", new MessageParameter("Voltage", 3.3), new MessageParameter("Limit", 3.6)));
            Testcase Load = Power.AddTestCase(new Testcase(Voltage, "Load voltage", "Voltage under full load"));
            Load.AddWarning("Voltage dropped close to the lower limit");
            Load.AddPass("Voltage stayed within range");

            Test Comms = log.AddTest(new Test("Communication", "Serial link checks"));
            Testcase Echo = Comms.AddTestCase(new Testcase(log.AddRequirement("REQ-2", "Link echoes every frame"), "Echo", "Frames sent and echoed"));
            Echo.AddFailure("Frame 12 was not echoed");

            string XmlPath = Path.Combine(Folder, "log.xml");
            string HtmlPath = Path.Combine(Folder, "log.html");
            log.WriteXmlLogFile(XmlPath);
            log.WriteHtmlLog(HtmlPath);

            lw.WriteLine("Wrote " + XmlPath);
            lw.WriteLine("Wrote " + HtmlPath);
            lw.WriteLine("Execution result: " + log.ExecutionResult);
            // Returns 0 even though Echo recorded a failure.
            return 0;
        }
    }
}
