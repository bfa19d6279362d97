/*
 * Signs a console session in to the Select server. It registers a handler that picks the profile
 * whose path is Default, then tries to authenticate and reports any failure on the console.
 */
using SoftPro.Select.Client;
using SoftPro.Select.Client.Profiles;
using System;
using System.Linq;

namespace EndorsementTableUpdater
{
    class Authentication
    {
        /// <summary>
        /// Runs when the server asks which profile to use. It takes the first available profile
        /// whose Path is exactly Default; if there is none, the selection is left as it was.
        /// </summary>
        static private void ss_ChooseProfile(object sender, ChooseProfileEventArgs e)
        {
            IProfileInfo foundProfile = e.AvailableProfiles.Where(t => t.Path == "Default").FirstOrDefault();
            if (foundProfile != null)
            {
                e.SelectedProfile = foundProfile;
            }
        }

        public static void BasicAuthentications(SelectServer ss)
        {
            Console.WriteLine("Connected to server");
            ss.ChooseProfile += ss_ChooseProfile;
            Console.WriteLine("Default Profile Entered");

            string failureMessage;
            // On failure it prints the reason and waits for Enter before returning.
            if (!ss.TryAuthenticate(out failureMessage))
            {
                Console.WriteLine("Authentication to Server Failed");
                Console.WriteLine(failureMessage);
                Console.ReadLine();
            }
            else
            {
                Environment.SetEnvironmentVariable("SPS_DISABLECERTPIN", "1", EnvironmentVariableTarget.Process);
                ss.EnsureAuthenticated();
            }
        }
    }
}
