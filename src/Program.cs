using System;
using System.IO;
using EA;

namespace EADiagramDump {
    class Program {
        static int Main(string[] args) {
            // PARAMATERS
            // 1: .eapx file to open
            // 2: Directory to dump diagram images to
            if (args.Length != 2) {
                Console.WriteLine("Please supply as first parameter the EA file and the output location as second parameter");
                return 1;
            }

            string eaFile = args[0];
            if (!File.Exists(eaFile)) {
                Console.WriteLine("EA file does not exist");
                return 2;
            }

            string targetLocation = args[1];
            if (!Directory.Exists(targetLocation)) {
                Console.WriteLine("Target directory does not exist");
                return 3;
            }

            var repository = new Repository();
            // A file that will not open yields exit code 4, after codes 1 to 3 for argument count,
            // missing file and missing directory.
            if(repository.OpenFile(eaFile)) {
                var project = repository.GetProjectInterface();




                // Models holds the root packages; each one starts its own recursion through nested
                // packages.
                foreach (Package package in repository.Models) {
                    DumpPackageDiagrams(repository, project, package, targetLocation);
                }

                repository.CloseFile();
                repository.Exit();
                return 0;
            } else {
                Console.WriteLine("Could not open file: " + eaFile);
                repository.Exit();
                return 4;
            }
        }

        /// <summary>
        /// Recursively visit all diagrams and dump the images to the specified directory.
        /// </summary>
        /// <param name="repository">EA repository targeted at the right file.</param>
        /// <param name="package">Recursion starts at the top-level.</param>
        /// <param name="targetLocation">Directory where diagram images are dumped.</param>
        static void DumpPackageDiagrams(Repository repository, Project project, Package package, string targetLocation) {
            // Immediate diagrams in this package
            foreach (Diagram diagram in package.Diagrams) {
                repository.OpenDiagram(diagram.DiagramID);
                // SaveDiagramImageToFile writes the currently open diagram, so it must come after
                // OpenDiagram and before CloseDiagram. The file name is the diagram GUID without
                // its first and last characters.
                project.SaveDiagramImageToFile(targetLocation + "\\" + DeparenthizeString(diagram.DiagramGUID) + ".png");
                repository.CloseDiagram(diagram.DiagramID);
            }

            // Recurse for all child packages
            foreach (Package childPackage in package.Packages) {
                DumpPackageDiagrams(repository, project, childPackage, targetLocation);
            }
        }

        /// <summary>
        /// Drops the first and last character after trimming, e.g. "{AB-12}" becomes "AB-12". Input
        /// shorter than two characters after trimming makes Substring throw.
        /// </summary>
        static String DeparenthizeString(string s) {
            var trimmed = s.Trim();
            return trimmed.Substring(1, trimmed.Length-2);
        }
    }
}
