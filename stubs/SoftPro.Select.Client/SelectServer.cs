// Stand-in for SoftPro Select's client library: a SelectServer that serves the server's data from
// the folder named by the environment variable SELECT_SERVER_DATA (profiles.txt, bundles/, documents/, lookups/).
using System;
using System.IO;
using System.Linq;
using SoftPro.Documents.Client;
using SoftPro.OrderTracking.Client.Lookups;
using SoftPro.Select.Client.Bundles;
using SoftPro.Select.Client.Profiles;

namespace SoftPro.Select.Client
{
    public class SelectServer : IDisposable
    {
        private readonly Uri address;
        private readonly string dataFolder = Environment.GetEnvironmentVariable("SELECT_SERVER_DATA");
        private bool authenticated;

        public SelectServer(Uri address)
        {
            this.address = address;
        }

        public event EventHandler<ChooseProfileEventArgs> ChooseProfile;

        public bool TryAuthenticate(out string message)
        {
            if (string.IsNullOrEmpty(dataFolder) || !Directory.Exists(dataFolder))
            {
                message = "Cannot reach " + address + ": SELECT_SERVER_DATA names no server data folder";
                return false;
            }
            var args = new ChooseProfileEventArgs(File.ReadAllLines(Path.Combine(dataFolder, "profiles.txt"))
                .Where(line => line.Trim() != "").Select(line => new ProfileInfo(line.Trim())).ToList());
            ChooseProfile?.Invoke(this, args);
            authenticated = args.SelectedProfile != null;
            message = authenticated ? "" : "No profile was chosen";
            return authenticated;
        }

        public void EnsureAuthenticated()
        {
            if (!authenticated)
                throw new InvalidOperationException("Not signed in to " + address);
        }

        public T GetService<T>()
        {
            EnsureAuthenticated();
            if (typeof(T) == typeof(IBundleManager))
                return (T)(object)new BundleManager(Path.Combine(dataFolder, "bundles"));
            if (typeof(T) == typeof(IDocumentManager))
                return (T)(object)new DocumentManager(Path.Combine(dataFolder, "documents"));
            if (typeof(T) == typeof(ILookups))
                return (T)(object)new Lookups(Path.Combine(dataFolder, "lookups"));
            throw new NotSupportedException(typeof(T).Name);
        }

        public void Dispose()
        {
        }
    }
}
