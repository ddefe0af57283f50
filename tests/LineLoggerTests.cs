/*
 * Tests Log.LogWriter's timestamped line output by capturing the console through Capture and, when
 * file logging is on, reading the dated log file written into the folder given to setfileLocation.
 */
using System;
using System.Globalization;
using System.IO;
using System.Threading;
using Xunit;

namespace Microsoft.VALMETRO.Tests
{
    public class LineLoggerTests
    {
        /// <summary>
        /// Swaps Console.Out for a StringWriter and forces en-US so timestamps carry AM or PM as
        /// the patterns expect; the finally block restores both even when Write throws, so later
        /// tests see the real console and culture.
        /// </summary>
        private static string Capture(Action Write)
        {
            TextWriter Before = Console.Out;
            CultureInfo BeforeCulture = Thread.CurrentThread.CurrentCulture;
            StringWriter Output = new StringWriter();
            Console.SetOut(Output);
            Thread.CurrentThread.CurrentCulture = new CultureInfo("en-US");
            try
            {
                Write();
            }
            finally
            {
                Console.SetOut(Before);
                Thread.CurrentThread.CurrentCulture = BeforeCulture;
            }
            return Output.ToString();
        }

        [Fact]
        public void WriteLine_PrintsAndAppendsToDatedLogFile()
        {
            string Folder = XmlLogTests.NewFolder();
            Log.LogWriter Writer = new Log.LogWriter(true, true);
            Writer.setfileLocation(Folder);

            string Output = Capture(() => { Writer.WriteLine("first"); Writer.WriteLine("second"); });

            // Each line is expected as date, time, AM or PM, then " - " and the text, in the order
            // written.
            Assert.Matches(@"^\S+ \S+ [AP]M - first\r?\n\S+ \S+ [AP]M - second\r?\n$", Output);
            // The file name carries today's date as month-day-year without leading zeros,
            // formatted invariantly so it does not depend on the thread culture.
            string[] Lines = File.ReadAllLines(Path.Combine(Folder, "logfile." + DateTime.Now.ToString("M-d-yyyy", CultureInfo.InvariantCulture) + ".log"));
            Assert.Equal(2, Lines.Length);
            Assert.EndsWith(" - first", Lines[0]);
            Assert.EndsWith(" - second", Lines[1]);
        }

        [Fact]
        public void WriteLine_ReportsFailureWhenFileCannotBeWritten()
        {
            Log.LogWriter Writer = new Log.LogWriter(true, true);
            // The "missing" subfolder is never created, so writing the log file has to fail.
            Writer.setfileLocation(Path.Combine(XmlLogTests.NewFolder(), "missing"));

            string Output = Capture(() => Writer.WriteLine("lost"));

            // The failure report takes the place of the normal timestamped line, which is why " -
            // lost" must not appear.
            Assert.StartsWith("LogWriter Failed! - ", Output);
            Assert.DoesNotContain(" - lost", Output);
        }

        [Fact]
        public void WriteLine_WithoutLogfileWritesNoFile()
        {
            string Folder = XmlLogTests.NewFolder();
            // With the second flag false, the line still reaches the console but the folder must
            // stay empty.
            Log.LogWriter Writer = new Log.LogWriter(true, false);
            Writer.setfileLocation(Folder);

            string Output = Capture(() => Writer.WriteLine("console only"));

            Assert.EndsWith(" - console only" + Environment.NewLine, Output);
            Assert.Empty(Directory.GetFiles(Folder));
        }
    }
}
