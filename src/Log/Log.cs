/*
 * Writes timestamped log lines to a per-day file and/or the console, as chosen by two flags at
 * construction. The target directory defaults to the application's base directory and can be
 * replaced with setfileLocation before writing.
 */
using System;
using System.IO;

namespace Log
{
    public class LogWriter
    {
        private String fileLocation;
        private Boolean logToConsole = true;
        private Boolean writeToLogfile = true;

        public LogWriter(Boolean logToConsole, Boolean writeToLogfile)
        {
            this.writeToLogfile = writeToLogfile;
            this.logToConsole = logToConsole;
            // If RelativeSearchPath is null, the concatenation yields just the base directory.
            fileLocation = AppDomain.CurrentDomain.BaseDirectory + AppDomain.CurrentDomain.RelativeSearchPath;
        }

        public void setfileLocation(String file)
        {
            fileLocation = file;
        }

        public async void WriteLine(String log)
        {
            System.DateTime Today = System.DateTime.Now;
            // The short date format depends on the culture, so slashes are swapped for dashes to
            // keep the file name valid.
            string DateString = Today.ToShortDateString().Replace("/","-");
            string FilePathLog = Path.Combine(fileLocation , "logfile."+ DateString + ".log");
            try
            {
                if (writeToLogfile)
                {
                    // Append mode adds to that day's file; the file is opened and closed on every
                    // call.
                    StreamWriter file = new StreamWriter(FilePathLog, true);
                    file.WriteLine(DateTime.Now.ToString() + " - " + log);
                    file.Close();
                }

                if (logToConsole)
                {
                    Console.WriteLine(DateTime.Now.ToString() + " - " + log);
                }
            }
            catch (Exception error)
            {
                // Failures are only printed and never rethrown, and async void gives callers
                // nothing to await.
                Console.WriteLine("LogWriter Failed! - " + error.Message);
            }

        }
    }
}
