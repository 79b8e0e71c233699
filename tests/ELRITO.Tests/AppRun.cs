/*
 * Drives the start program as a separate dotnet process for end-to-end tests and reads back what
 * it left behind. New_Data_Folder gives each run its own empty temporary folder. Run pipes the
 * typed lines in and collects everything the program printed. Last_Screen cuts the final screen
 * dump out of that text. Database, Persons and Tables then open the SQLite file the program wrote
 * in that folder, each with its own short-lived connection, so they are meant to be called after
 * Run has returned.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using SQLite;

namespace ELRITO.Tests
{
    /// <summary>
    /// Runs the start program (host/) as its own process, the way the README starts the app, with
    /// typed lines on stdin; each run is a fresh process on the given data folder.
    /// </summary>
    static class AppRun
    {
        public static string New_Data_Folder()
        {
            // A fresh GUID in the name means no two calls share a folder.
            string folder = Path.Combine(Path.GetTempPath(), "elrito-test-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            return folder;
        }

        public static string Run(string Data_Folder, params string[] Lines)
        {
            string host = typeof(ELRITO.Host.Program).Assembly.Location;
            var start = new ProcessStartInfo("dotnet", $"\"{host}\"")
            {
                RedirectStandardInput = true,
                RedirectStandardOutput = true,
                RedirectStandardError = true,
                UseShellExecute = false,
            };
            // The data folder reaches the program only through this environment variable.
            start.Environment["ELRITO_DATA_DIR"] = Data_Folder;
            using Process process = Process.Start(start);
            // Stderr is drained in the background while stdout is read below; reading one pipe to
            // the end while the other fills up could block both processes.
            var error = process.StandardError.ReadToEndAsync();
            foreach (string line in Lines) { process.StandardInput.WriteLine(line); }
            // Closing stdin tells the program that input has ended, so it can finish after the
            // last line.
            process.StandardInput.Close();
            string output = process.StandardOutput.ReadToEnd();
            // ReadToEnd has already waited for stdout to close; if the process is still running
            // after 120000 ms (two minutes), it is killed and the captured output goes into the
            // exception.
            if (!process.WaitForExit(120000)) { process.Kill(); throw new TimeoutException(output); }
            return output + error.Result;
        }

        /// <summary>The last screen the program printed.</summary>
        public static string Last_Screen(string Output)
        {
            int start = Output.LastIndexOf("----- screen -----");
            // Returns everything from the last marker to the end of the output, or an empty string
            // when no screen was printed.
            return start < 0 ? "" : Output.Substring(start);
        }

        public static string Database(string Data_Folder) => Path.Combine(Data_Folder, ".config", "gewicht.db3");

        public static List<ELRITO.ic_db.table_person_list> Persons(string Data_Folder)
        {
            using var db = new SQLiteConnection(Database(Data_Folder));
            return db.Query<ELRITO.ic_db.table_person_list>("select * from person_list");
        }

        public static List<string> Tables(string Data_Folder)
        {
            using var db = new SQLiteConnection(Database(Data_Folder));
            return db.QueryScalars<string>("select name from sqlite_master where type='table'").ToList();
        }
    }
}
