/*
 * Entry point of the console tool. Main authenticates to a Select server and creates an empty
 * endorsement list for each state code. It fills those lists with End_ item names from every
 * bundle whose name maps to one of the codes, then hands the Data object to
 * EditLookupTables.Manager to add missing table rows. Finally it writes the completion marker.
 * Report files are placed under rootDirectory.
 */
using System;
using SoftPro.Select.Client;
using SoftPro.Select.Client.Bundles;
using System.Collections.Generic;
using System.Reflection;
using System.IO;

namespace EndorsementTableUpdater
{
    class Program
    {

        private static DirectoryInfo myDirectory = new DirectoryInfo(Assembly.GetEntryAssembly().Location);
        /// <summary>
        /// Three levels above the entry assembly file: for C:\a\b\c\app.exe the parents are
        /// C:\a\b\c, then C:\a\b, then C:\a, so reports go under C:\a.
        /// </summary>
        public static string rootDirectory = myDirectory.Parent.Parent.Parent.FullName;


        /// <summary>
        /// Adds one entry per state code, each with its own empty list. This must run before
        /// PopulateEndorsements, which only appends to existing entries.
        /// </summary>
        static void CreateStateEndorsementsField(Data data)
        {
            Console.WriteLine("Creating State Endorsement Objects");
            foreach (string bundleStateCode in data.endorsementTablesStateCodes)
            {
                Data.StateEndorsements emptyState;
                emptyState.State = bundleStateCode;
                emptyState.Endorsements = new List<string>();
                data.AllStateEndorsements.Add(emptyState);
            }
        }



        static string OtherBundleConverter(string bundleName)
        {

            string[] stateNames = { "32", "18" };
            
            string[] nationalNames = { "Content Manager Bundle", "SoftPro Default Bundle (Deprecated)" };

            foreach (string state in stateNames)
            {
                if (bundleName == state)
                {
                    return "National";
                }

            }

            foreach (string nationalName in nationalNames)
            {
                if (bundleName == nationalName)
                {
                    return "state-";
                }

            }


            return "No Match";
        }

        /// <summary>
        /// Derives a state code for each bundle and appends its End_ item names to that state's
        /// entry. A four-character name uses its last two characters, so abAZ maps to az.
        /// Otherwise, a name containing state goes through StateConverter, and other names go to
        /// OtherBundleConverter, with unrecognised ones recorded in unhandledBundles. A bundle
        /// whose code stays empty or matches no entry still has its manifest read, but its names
        /// are not stored.
        /// </summary>
        static void PopulateEndorsements(SelectServer ss, Data data)
        {

            Console.WriteLine("Pulling All Bundles Endorsements");

            IBundleManager manager = ss.GetService<IBundleManager>();
            foreach (IBundleInfo bundleInfo in manager.Bundles)
            {


                Console.WriteLine(" - Working Bundle: " + bundleInfo.Name);
                string bundleAbreviation = "";
                if (bundleInfo.Name.Length == 4)
                {
                    bundleAbreviation += bundleInfo.Name.Substring(2, 2).ToLower();
                }
                else if (bundleInfo.Name.ToLower().Contains("state"))
                {
                    bundleAbreviation = Data.StateConverter(bundleInfo.Name.ToLower()).ToLower();
                }
                else
                {
                    string returnedNation = OtherBundleConverter(bundleInfo.Name);

                    if (returnedNation == "National")
                    {
                    }
                    else if (returnedNation.Contains("state-"))
                    {
                        bundleAbreviation = returnedNation.Replace("state-", "");
                    }
                    else
                    {
                        data.unhandledBundles.Add(bundleInfo.Name);
                    }
                }

                IBundleManifest bundleManifest = manager.GetBundleManifest(bundleInfo);
                var bundleItem = bundleManifest.Items;
                List<string> bundleItemNames = new List<string>();

                foreach (var item in bundleItem)
                {
                    // Only items whose names start with End_, matched case-sensitively, are
                    // treated as endorsements.
                    if (item.Name.StartsWith("End_"))
                    {
                        bundleItemNames.Add(item.Name);
                    }
                }

                foreach (Data.StateEndorsements state in data.AllStateEndorsements)
                {
                    if (state.State == bundleAbreviation)
                    {
                        foreach (string name in bundleItemNames)
                        {
                            // The loop variable is a struct copy, but its list is shared with the
                            // stored entry, so the stored entry is what gets updated.
                            state.Endorsements.Add(name);
                        }
                        break;
                    }

                }
            }
        }


        /// <summary>
        /// Order matters here: authentication comes before any service call, entries are created
        /// before they are populated, and the marker is written only after every table has been
        /// processed.
        /// </summary>
        static void Main(string[] args)
        {

            using (var ss = new SelectServer(new Uri("http://localhost:8094/Dev_KVSelect")))
            {

                Console.WriteLine("Connecting to Devops");

                Authentication.BasicAuthentications(ss);
                Data data = new Data();
                //Creates the list to old all the endorsements
                CreateStateEndorsementsField(data);
                //Populates the list from each endorsement
                PopulateEndorsements(ss, data);
                //Update the table
                EditLookupTables.Manager(ss, data);

                Data.WriteCSVComplete();
            }
        }
    }
}
