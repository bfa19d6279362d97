using System;
using System.IO;
using System.Linq;
using Xunit;

namespace EndorsementTableUpdater.Tests
{
    // The sample server after one run of the program, for the tests that read what that run did.
    public class SampleRun : ProgramRun
    {
        /// <summary>
        /// xUnit shares one fixture across the class, so tests that read it must not change its
        /// server data.
        /// </summary>
        public SampleRun() => Run();
    }

    public class ProgramTests : IClassFixture<SampleRun>
    {
        /// <summary>
        /// These are the expected values of the eighth and ninth columns of every added row.
        /// </summary>
        private const string IssuedDate = "Value = {{.Parent{TitleProduct}.IssuedDate}}";
        private const string EffectiveDate = "Value = {{.Parent{TitleProduct}.EffectiveDate}}";
        private readonly ProgramRun run;

        public ProgramTests(SampleRun run)
        {
            this.run = run;
        }

        [Fact]
        public void SignInWithoutDefaultProfileChangesNoTable()
        {
            // Uses its own copy because it rewrites profiles.txt to offer only Closer.
            using (var server = new ProgramRun())
            {
                File.WriteAllText(Path.Combine(server.ServerData, "profiles.txt"), "Closer\n");
                string[] tables = server.Tables();
                Assert.Contains("Authentication to Server Failed", server.Run().Output);
                // Identical text in every table means no row was appended.
                Assert.Equal(tables, server.Tables());
            }
        }

        // Items of a four-letter or "<State> State" bundle reach their state's table (AddsRowFromVarDocument); these reach none.
        [Theory]
        [InlineData("End_CM_Template")] // Content Manager Bundle
        [InlineData("End_ESC_1")] // a bundle that no rule handles
        [InlineData("End_GU_1")] // a "State" bundle whose name holds no known state
        [InlineData("End_AR_1")] // Arkansas, whose name holds "kansas"
        [InlineData("Form_Commitment_Cover")] // not an End_ item
        public void LeavesOutItemsOfNoState(string item)
        {
            // Matches the item name anywhere in the joined text of all tables.
            Assert.DoesNotContain(item, string.Concat(run.Tables()));
        }

        // Each missing endorsement gets a row read from its VAR_ document.
        [Theory]
        [InlineData("TX", "ALTA_9_06", "ALTA 9.06", "ALTA Endorsement 9.06 ", "ALTA 9.06 Restrictions, Encroachments, Minerals ", "2012-04-02")]
        [InlineData("FL", "FL_9_1A", "FL 9_1A", "Owner's Policy (Rev. 1-15-14) Adopted 10/1/08 ", "Florida Form 9.1A ", "2008-10-01")]
        [InlineData("FL", "ALTA_8_1", "ALTA 8.1", "ALTA Endorsement 8.1 ", "ALTA 8.1 Environmental Protection Lien ", "")]
        [InlineData("FL", "FL_Navigational", "FL Navigational", "Missing Document", "Missing Document", "")]
        [InlineData("WV", "WV_1", "WV 1", "Missing Document", "Missing Document", "")] // West Virginia, whose name holds "virginia"
        public void AddsRowFromVarDocument(string state, string lookupCode, string code, string description, string shortDescription, string revisedDate)
        {
            Assert.Equal(0, run.ExitCode);
            // The expected texts keep their trailing spaces. Without a VAR_ document both
            // descriptions are "Missing Document", and without a date the last column is empty.
            Assert.Equal(new[] { lookupCode, code, description, "1", "END", "End_" + lookupCode, shortDescription, IssuedDate, EffectiveDate, revisedDate },
                run.Row(state, "End_" + lookupCode));
        }

        [Fact]
        public void ReportsEachRowAddedAndCompletes()
        {
            string[] report = File.ReadAllLines(run.Report("EndorsementTableUpdaterReport.csv"));
            // The header must match exactly, spelling included.
            Assert.Equal("Table, Endorsemnet, Success, Lookup Code, Code, Description, Revised Date, Short Des, Error Details", report[0]);
            // Only the first three fields are compared, in this exact order of tables and rows.
            Assert.Equal(new[] { "Endorsement (FL),End_FL_9_1A,true", "Endorsement (FL),End_ALTA_8_1,true", "Endorsement (FL),End_FL_Navigational,true", "Endorsement (TX),End_ALTA_9_06,true", "Endorsement (WV),End_WV_1,true" },
                report.Skip(1).Select(line => string.Join(",", line.Split(',').Take(3))));
            Assert.True(File.Exists(run.Report("EndorementTableComplete.csv")));
        }

        // Endorsements already in a table's ReadyBloc_SP# column are not added again.
        [Fact]
        public void SecondRunAddsNothing()
        {
            // Uses its own server rather than the shared fixture, since it runs the program twice.
            using (ProgramRun twice = new ProgramRun().Run())
            {
                string[] tables = twice.Tables();
                // Removes the first run's reports, so the asserts below see only what the second
                // run wrote.
                Directory.Delete(Path.Combine(twice.ProgramRoot, "Reports"), true);
                Assert.Equal(0, twice.Run().ExitCode);
                Assert.Equal(tables, twice.Tables());
                Assert.False(File.Exists(twice.Report("EndorsementTableUpdaterReport.csv")));
                Assert.True(File.Exists(twice.Report("EndorementTableComplete.csv")));
            }
        }
    }
}
