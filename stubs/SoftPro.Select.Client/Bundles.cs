// Stand-in for SoftPro Select's client library: bundles, read from bundles/<bundle name>.txt, one item name a line.
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace SoftPro.Select.Client.Bundles
{
    public interface IBundleInfo
    {
        string Name { get; }
    }

    public interface IBundleItem
    {
        string Name { get; }
    }

    public interface IBundleManifest
    {
        IEnumerable<IBundleItem> Items { get; }
    }

    public interface IBundleManager
    {
        IEnumerable<IBundleInfo> Bundles { get; }

        IBundleManifest GetBundleManifest(IBundleInfo bundle);
    }

    internal class BundleEntry : IBundleInfo, IBundleItem
    {
        public BundleEntry(string name)
        {
            Name = name;
        }

        public string Name { get; }
    }

    internal class BundleManifest : IBundleManifest
    {
        public IEnumerable<IBundleItem> Items { get; set; }
    }

    internal class BundleManager : IBundleManager
    {
        private readonly string folder;

        public BundleManager(string folder)
        {
            this.folder = folder;
        }

        public IEnumerable<IBundleInfo> Bundles =>
            Directory.GetFiles(folder, "*.txt").OrderBy(f => f).Select(f => new BundleEntry(Path.GetFileNameWithoutExtension(f))).ToList();

        public IBundleManifest GetBundleManifest(IBundleInfo bundle) => new BundleManifest
        {
            Items = File.ReadAllLines(Path.Combine(folder, bundle.Name + ".txt"))
                .Where(line => line.Trim() != "").Select(line => new BundleEntry(line.Trim())).ToList()
        };
    }
}
