// Stand-in for SoftPro Select's client library: documents, read from documents/<title>.txt.
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace SoftPro.Documents.Client
{
    public interface IDocumentInfo
    {
        string Title { get; }

        Stream GetStream();
    }

    public interface IDocumentManager
    {
        IEnumerable<IDocumentInfo> Documents { get; }
    }

    internal class DocumentInfo : IDocumentInfo
    {
        private readonly string file;

        public DocumentInfo(string file)
        {
            this.file = file;
        }

        public string Title => Path.GetFileNameWithoutExtension(file);

        public Stream GetStream() => File.OpenRead(file);
    }

    internal class DocumentManager : IDocumentManager
    {
        private readonly string folder;

        public DocumentManager(string folder)
        {
            this.folder = folder;
        }

        public IEnumerable<IDocumentInfo> Documents =>
            Directory.GetFiles(folder, "*.txt").OrderBy(f => f).Select(f => new DocumentInfo(f)).ToList();
    }
}
