/*
 * Builds a throwaway copy of the sample server data and of the program's own assemblies in a new
 * temporary folder, then runs the program there with dotnet, pointing it at that data through
 * SELECT_SERVER_DATA. Output and ExitCode hold what the last Run gave, while Row, Report and
 * Tables read the lookup files and reports the run left behind. Run can be called again on the
 * same instance, and it then works on the tables the earlier run changed. Dispose deletes the
 * whole folder.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;

namespace EndorsementTableUpdater.Tests
{
    // The built program, laid out as bin/Debug/<program> under its own root folder, run as a user runs it
    // on a fresh copy of the sample server stubs/Dev_KVSelect.
    public class ProgramRun : IDisposable
    {
        private readonly string folder = Directory.CreateTempSubdirectory("endorsements").FullName;

        public ProgramRun()
        {
            var sample = new DirectoryInfo(AppContext.BaseDirectory);
            // Walks up from the test output folder to the first ancestor that holds
            // stubs/Dev_KVSelect.
            while (!Directory.Exists(Path.Combine(sample.FullName, "stubs", "Dev_KVSelect")))
                sample = sample.Parent;
            string sampleData = Path.Combine(sample.FullName, "stubs", "Dev_KVSelect");
            // Copies files in all subfolders, keeping each file's path relative to the sample.
            foreach (string file in Directory.GetFiles(sampleData, "*", SearchOption.AllDirectories))
                Copy(file, Path.Combine(ServerData, Path.GetRelativePath(sampleData, file)));
            // Only top-level files named BELLANEX_* or SoftPro.* are copied, so the test
            // assemblies stay behind.
            foreach (string file in Directory.GetFiles(AppContext.BaseDirectory))
                if (Path.GetFileName(file).StartsWith("BELLANEX_") || Path.GetFileName(file).StartsWith("SoftPro."))
                    Copy(file, Path.Combine(ProgramFolder, Path.GetFileName(file)));
        }

        public string ServerData => Path.Combine(folder, "Dev_KVSelect");

        public string ProgramRoot => Path.Combine(folder, "program");

        private string ProgramFolder => Path.Combine(ProgramRoot, "bin", "Debug");

        public string Output { get; private set; }

        public int ExitCode { get; private set; }

        public ProgramRun Run()
        {
            var start = new ProcessStartInfo("dotnet") { RedirectStandardInput = true, RedirectStandardOutput = true, RedirectStandardError = true };
            start.ArgumentList.Add(Path.Combine(ProgramFolder, "BELLANEX_Endorsement_Table_Updater.dll"));
            start.Environment["SELECT_SERVER_DATA"] = ServerData;
            using (Process process = Process.Start(start))
            {
                // Closing input at once makes any console read in the program see end of input
                // instead of waiting.
                process.StandardInput.Close();
                // Stderr is read in the background while stdout is read to the end, so neither
                // pipe can fill and stall the program; the error text is appended after the
                // output.
                var errors = process.StandardError.ReadToEndAsync();
                Output = process.StandardOutput.ReadToEnd() + errors.Result;
                process.WaitForExit();
                ExitCode = process.ExitCode;
            }
            return this;
        }

        /// <summary>
        /// Single throws unless exactly one row of that state's table has the endorsement in its
        /// sixth column.
        /// </summary>
        public string[] Row(string state, string endorsement) =>
            File.ReadAllLines(Path.Combine(ServerData, "lookups", "Endorsement (" + state + ").tsv")).Select(line => line.Split('\t')).Single(row => row[5] == endorsement);

        public string Report(string file) => Path.Combine(ProgramRoot, "Reports", DateTime.Now.ToString("yyyyMMdd"), file);

        public string[] Tables() => Directory.GetFiles(Path.Combine(ServerData, "lookups")).Select(File.ReadAllText).ToArray();

        public void Dispose() => Directory.Delete(folder, true);

        private static void Copy(string file, string target)
        {
            // File.Copy neither creates the target folders nor overwrites a file.
            Directory.CreateDirectory(Path.GetDirectoryName(target));
            File.Copy(file, target);
        }
    }
}
