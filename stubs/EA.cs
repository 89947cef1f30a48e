// Stand-in for EA's automation interface, a Windows-only COM host that is not rebuilt here. It
// reads a model from a text file, one diagram a line: the names of its packages from the root
// model down, then its GUID, split by '/', e.g. Model/Domain/{1A2B-3C4D}. Images are blank PNGs.
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;

namespace EA {
    public class Repository {
        readonly List<Diagram> diagrams = new List<Diagram>();
        internal Diagram OpenedDiagram;

        public List<Package> Models { get; } = new List<Package>();

        public bool OpenFile(string file) {
            var packages = new Dictionary<string, Package>();
            foreach (var line in File.ReadAllLines(file)) {
                int slash = line.LastIndexOf('/');
                if (slash < 0) {
                    return false;
                }
                var diagram = new Diagram { DiagramID = diagrams.Count + 1, DiagramGUID = line.Substring(slash + 1) };
                diagrams.Add(diagram);
                FindPackage(packages, line.Substring(0, slash)).Diagrams.Add(diagram);
            }
            return true;
        }

        Package FindPackage(Dictionary<string, Package> packages, string path) {
            Package package;
            if (!packages.TryGetValue(path, out package)) {
                package = packages[path] = new Package();
                int slash = path.LastIndexOf('/');
                (slash < 0 ? Models : FindPackage(packages, path.Substring(0, slash)).Packages).Add(package);
            }
            return package;
        }

        public void CloseFile() {
            diagrams.Clear();
            Models.Clear();
        }

        // No host process stands behind this stand-in, so there is nothing to end.
        public void Exit() {
        }

        public Project GetProjectInterface() {
            return new Project(this);
        }

        public void OpenDiagram(int diagramID) {
            OpenedDiagram = diagrams[diagramID - 1];
        }

        public void CloseDiagram(int diagramID) {
            if (OpenedDiagram != null && OpenedDiagram.DiagramID == diagramID) {
                OpenedDiagram = null;
            }
        }
    }

    public class Project {
        readonly Repository repository;

        internal Project(Repository repository) {
            this.repository = repository;
        }

        public void SaveDiagramImageToFile(string fileName) {
            if (repository.OpenedDiagram == null) {
                return;
            }
            using (var image = new Bitmap(100, 100))
            using (var stream = new FileStream(fileName, FileMode.Create)) {
                image.Save(stream, ImageFormat.Png);
            }
        }
    }

    public class Package {
        public List<Diagram> Diagrams { get; } = new List<Diagram>();
        public List<Package> Packages { get; } = new List<Package>();
    }

    public class Diagram {
        public int DiagramID { get; internal set; }
        public string DiagramGUID { get; internal set; }
    }
}
