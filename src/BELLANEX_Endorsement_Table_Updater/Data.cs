/*
 * Holds the shared state the updater passes between steps: the state codes to process, per-state
 * lists of endorsement item names gathered from bundles, the currently loaded lookup table and the
 * endorsements missing from it. It also supplies a bundle-name-to-state-code mapper and the
 * variable titles FileReader treats as header and footer text. Two helpers write to a dated CSV
 * report and create a completion marker file. One Data instance is created in Main and reused for
 * every table, so the per-table fields are overwritten on each pass.
 */
using System.Collections.Generic;
using SoftPro.Select.Client;
using SoftPro.OrderTracking.Client.Lookups;
using System;
using SoftPro.Select.Client.Bundles;
using SoftPro.Documents.Client;

namespace EndorsementTableUpdater
{
    class Data
    {
        /// <summary>
        /// Zero-based column position of ReadyBloc_SP# in currentTable. PullEndorsementTable
        /// recounts it for each table, and IdentifyMissingEndorsements uses it to read each row's
        /// endorsement name.
        /// </summary>
        public int readyBlockIndex = 0;
        /// <summary>
        /// Table loaded for the state being processed; it is replaced on each pass of
        /// EditLookupTables.Manager.
        /// </summary>
        public ILookupTable currentTable;
        /// <summary>
        /// Name such as Endorsement (AZ). CreateTableRows reuses it to query the schema for new
        /// rows and writes it as the first report column.
        /// </summary>
        public string currentTableName;
        //gets all the endorsement lookup tables
        public string[] endorsementTablesStateCodes = { "az", "co", "dc", "de", "fl", "ga", "ia", "il", "in", "ks", "ky", "la", "ma", "md", "me", "mi", "mn",
            "mo", "ms", "nc", "nd", "ne", "nh", "nj", "ny", "oh", "pa", "ri", "sc", "tn", "tx", "va", "vt", "wi", "wv" };

        public string[] additionalEndorsementTables = { "All Other States", "Endorsement (QUOTES)" };

        /// <summary>
        /// Values collected for one new lookup row. FileReader fills it and CreateTableRows copies
        /// its fields into columns. revisedDate, shortDes and description come from one '|'-joined
        /// string and each hold Missing Document when no VAR_ document exists.
        /// </summary>
        public struct LookupTableDocumentInfo
        {
            public string lookupCode;
            public string code;
            public string description;
            public string readyBlock_SP;
            public string revisedDate;
            public string shortDes;
        };

        /// <summary>
        /// One state's entry: State is a lowercase code from endorsementTablesStateCodes, and
        /// Endorsements holds the End_ item names found in bundles mapped to it. Because this is a
        /// struct, foreach yields copies, but Endorsements is a List reference shared by every
        /// copy, so adding through a copy still updates the stored entry.
        /// </summary>
        public struct StateEndorsements
        {
            public string State;
            public List<string> Endorsements;
        }

        /// <summary>
        /// CreateStateEndorsementsField fills this with one empty entry per state code before
        /// PopulateEndorsements appends item names. Bundles whose code has no entry here are not
        /// recorded.
        /// </summary>
        public List<StateEndorsements> AllStateEndorsements = new List<StateEndorsements>();

        /// <summary>
        /// Names of bundles that PopulateEndorsements could not classify.
        /// </summary>
        public List<string> unhandledBundles = new List<string>();

        /// <summary>
        /// Variable titles whose quoted content DescRevDateShortDesc joins, in file order, into the
        /// short description. Matching is exact and case-sensitive, so each spelling and casing
        /// variant is listed separately. Repeated entries do no harm because the search stops at
        /// the first hit.
        /// </summary>
        public static string[] headerTitles = { "$TopTitle1", "$TopTitle2", "$TopTitle3" , "$TopTitle1", "$TopTitle2", "$TopTitle4",
            "$TItle2", "$Title1", "$Title2", "$Title3", "$Title4", "$EndoTitle1", "$EndoTitle2", "$TEndTitle1", "$TEndTitle2",
            "$EndorseTitle" , "$TopTitle1" , "$TopTItle3", "$Toptitle2", "$TopTItle2", "$ATopTitle1", "$Header1" , "$Header2" , "$Header3" ,
            "$Header4" , "$Header5" , "$Head1" , "$Head2" , "$Head3" , "$Head4" , "$Head5" , "$HeadingTitle1" , "$HeadingTitle2" ,
            "$HeadingTitle3" , "$HeadingTitle4" , "$Heading1" , "$Heading2" , "$Heading3" , "$HeaderTitle1" , "$HeaderTitle2" ,
            "$HeaderTitle3" , "$HeadingTitle5" , "$SchHeading1" , "$ALTAHead1" , "$ALTAHead2" , "$ALTAHead3" , "$ALTAHead4" , "$ALTAHead5" };

        /// <summary>
        /// Variable titles whose content is joined into the description, matched the same exact,
        /// case-sensitive way as headerTitles.
        /// </summary>
        public static string[] footerTitles = {"$FooterTitle1" , "$FooterTitle2", "$FooterTitle3", "$FooterTitle4","$ALTAFoot",
         "$AEndTitle1", "$AEndTitle2", "$AEndTitle3", "$AEndFTitle1", "$AEndFTitle2", "$AEndFTitle3", "$EndTitle1", "$EndTitle2",
         "$TEndFTitle1", "$TEndFTitle2"};

        /// <summary>
        /// Scratch flags, reset and used only inside IdentifyMissingEndorsements.
        /// </summary>
        public bool foundTable = false;
        public bool foundEndorsement = false;
        /// <summary>
        /// Endorsement names in a state's bundles that have no row in currentTable. The list is
        /// cleared and refilled per table, then consumed by CreateTableRows.
        /// </summary>
        public List<string> missingEndorsements = new List<string>();
        /// <summary>
        /// Maps a bundle name to a two-letter state code by substring search on its lowercase form,
        /// returning the first match in check order. Order matters where one name contains another:
        /// west virginia is tested before virginia and arkansas before kansas, so West Virginia
        /// State gives WV rather than VA and Arkansas State gives AR rather than KS. Codes such as
        /// CA, WA, AR and CT are returned here but have no entry in endorsementTablesStateCodes.
        /// </summary>
        public static string StateConverter(string bundleName)
        {

            string tempbundleName = bundleName.ToLower();
            if (tempbundleName.Contains("louisiana"))
            {
                return "LA";
            }
            if (tempbundleName.Contains("west virginia"))
            {
                return "WV";
            }
            if (tempbundleName.Contains("virginia"))
            {
                return "VA";
            }
            if (tempbundleName.Contains("arizona"))
            {
                return "AZ";
            }
            if (tempbundleName.Contains("texas"))
            {
                return "TX";
            }
            if (tempbundleName.Contains("indiana"))
            {
                return "IN";
            }
            if (tempbundleName.Contains("florida"))
            {
                return "FL";
            }
            if (tempbundleName.Contains("california"))
            {
                return "CA";
            }
            if (tempbundleName.Contains("maryland"))
            {
                return "MD";
            }
            if (tempbundleName.Contains("delaware"))
            {
                return "DE";
            }
            if (tempbundleName.Contains("maine"))
            {
                return "ME";
            }
            if (tempbundleName.Contains("michigan"))
            {
                return "MI";
            }
            if (tempbundleName.Contains("minnesota"))
            {
                return "MN";
            }
            if (tempbundleName.Contains("missouri"))
            {
                return "MO";
            }
            if (tempbundleName.Contains("colorado"))
            {
                return "CO";
            }
            if (tempbundleName.Contains("georgia"))
            {
                return "GA";
            }
            if (tempbundleName.Contains("iowa"))
            {
                return "IA";
            }
            if (tempbundleName.Contains("north carolina"))
            {
                return "NC";
            }
            if (tempbundleName.Contains("washington"))
            {
                return "WA";
            }
            if (tempbundleName.Contains("new hampshire"))
            {
                return "NH";
            }
            if (tempbundleName.Contains("new jersey"))
            {
                return "NJ";
            }
            if (tempbundleName.Contains("rhode island"))
            {
                return "RI";
            }
            if (tempbundleName.Contains("tennessee"))
            {
                return "TN";
            }
            if (tempbundleName.Contains("kentucky"))
            {
                return "KY";
            }
            if (tempbundleName.Contains("nebraska"))
            {
                return "NE";
            }
            if (tempbundleName.Contains("pennsylvania"))
            {
                return "PA";
            }
            if (tempbundleName.Contains("south carolina"))
            {
                return "SC";
            }
            if (tempbundleName.Contains("arkansas"))
            {
                return "AR";
            }
            if (tempbundleName.Contains("kansas"))
            {
                return "KS";
            }
            if (tempbundleName.Contains("mississippi"))
            {
                return "MS";
            }
            if (tempbundleName.Contains("ohio"))
            {
                return "OH";
            }
            if (tempbundleName.Contains("vermont"))
            {
                return "VT";
            }
            if (tempbundleName.Contains("massachusetts"))
            {
                return "MA";
            }
            if (tempbundleName.Contains("connecticut"))
            {
                return "CT";
            }
            if (tempbundleName.Contains("wisconsin"))
            {
                return "WI";
            }
            
            // The caller lowercases this text, and it then matches no state entry, so the bundle's
            // items are not collected.
            return "Bundle Not Found";
        }

        /// <summary>
        /// Appends one line to Reports/yyyyMMdd/EndorsementTableUpdaterReport.csv under
        /// Program.rootDirectory, creating the dated folder and the header line on first use. The
        /// date is read on every call, so a run that crosses midnight continues in a new folder
        /// with its own header.
        /// </summary>
        public static void AddCSVLine(string csvLine)
        {
            string time = DateTime.Now.ToString("yyyyMMdd");
            string directoryString = Program.rootDirectory + "/Reports/" + time;
            string CSV = "/EndorsementTableUpdaterReport.csv";
            string reportPath = directoryString + CSV;

            // Determine whether the directory exists. 
            if (!System.IO.Directory.Exists(directoryString))
            {
                System.IO.Directory.CreateDirectory(directoryString);
            }

            if (!System.IO.File.Exists(reportPath))
            {
                string header = "Table, Endorsemnet, Success, Lookup Code, Code, Description, Revised Date, Short Des, Error Details";
                System.IO.File.WriteAllText(reportPath, header);
            }

            // The newline goes before the record rather than after it, so the header and each
            // record are separated and the file does not end with an empty line.
            System.IO.File.AppendAllText(reportPath, "\n" + csvLine);
        }

        /// <summary>
        /// Creates Reports/&lt;date&gt;/EndorementTableComplete.csv containing a single space,
        /// marking that Main reached its end. CreateDirectory does nothing when the folder already
        /// exists, and an existing marker file is left untouched.
        /// </summary>
        public static void WriteCSVComplete()
        {
            string time = DateTime.Now.ToString("yyyyMMdd");
            string completePath = Program.rootDirectory + "/Reports/" + time + "/EndorementTableComplete.csv";
            System.IO.Directory.CreateDirectory(System.IO.Path.GetDirectoryName(completePath));
            if (!System.IO.File.Exists(completePath))
            {
                System.IO.File.WriteAllText(completePath, " ");
            }

        }

        /// <summary>
        /// Prints every bundle name. For each manifest item whose name equals endorsementNameToTest
        /// exactly, it prints that bundle's name again and waits for Enter.
        /// </summary>
        private static void WhichEndorsementBundleIsIn(SelectServer ss, string endorsementNameToTest)
        {
            IBundleManager manager = ss.GetService<IBundleManager>();
            foreach (IBundleInfo bundleInfo in manager.Bundles)
            {
                IBundleManifest bundleManifest = manager.GetBundleManifest(bundleInfo);
                var bundleItem = bundleManifest.Items;
                List<string> bundleItemNames = new List<string>();

                Console.WriteLine("Working BUndle:" + bundleInfo.Name);

                foreach (var item in bundleItem)
                {
                    if (item.Name == endorsementNameToTest)
                    {
                        Console.WriteLine(bundleInfo.Name);
                        Console.ReadLine();
                    }
                }
            }
        }
    }
}
