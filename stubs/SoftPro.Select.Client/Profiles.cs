// Stand-in for SoftPro Select's client library: the profiles a server offers at sign-in.
using System;
using System.Collections.Generic;

namespace SoftPro.Select.Client.Profiles
{
    public interface IProfileInfo
    {
        string Path { get; }
    }

    public class ChooseProfileEventArgs : EventArgs
    {
        public ChooseProfileEventArgs(IEnumerable<IProfileInfo> availableProfiles)
        {
            AvailableProfiles = availableProfiles;
        }

        public IEnumerable<IProfileInfo> AvailableProfiles { get; }

        public IProfileInfo SelectedProfile { get; set; }
    }

    internal class ProfileInfo : IProfileInfo
    {
        public ProfileInfo(string path)
        {
            Path = path;
        }

        public string Path { get; }
    }
}
