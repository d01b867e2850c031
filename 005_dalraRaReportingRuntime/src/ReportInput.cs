/*
 * Pairs a report's template files with its data source. Initialize sets both, either from a
 * directory on disk or from a repository container, which can be narrowed to a subdirectory.
 * IsInitialized turns true once Files is set, and only Initialize sets it.
 * SubdirectoryFileContainer joins the subdirectory onto each file name with Path.Combine before
 * passing the call to the wrapped container.
 */
using System;
using dalraRa.ReportingCoreBase;

namespace dalraRa.ReportingRuntime {
    public class ReportInput {
        internal FileContainer Files { get; private set; }
        public DesktopReportDataSource DataSource { get; private set; }

        public object Tag { get; set; }
        public string TocTitle { get; set; }

        public bool IsInitialized { get { return Files != null; } }

        public void Initialize(string templateDirectory, DesktopReportDataSource dataSource) {
            Files = new FileBasedFileContainer(templateDirectory);
            DataSource = dataSource;
        }

        /// <summary>
        /// A null or empty subdirectory uses the container directly, since the
        /// SubdirectoryFileContainer constructor rejects such values.
        /// </summary>
        public void Initialize(FileContainer templateRepositoryItem, string subdirectory, DesktopReportDataSource dataSource) {
            if (String.IsNullOrEmpty(subdirectory)) {
                Files = templateRepositoryItem;
            } else {
                Files = new SubdirectoryFileContainer(templateRepositoryItem, subdirectory);
            }
            DataSource = dataSource;
        }
    }

    internal class SubdirectoryFileContainer : FileContainer {
        FileContainer container;
        string subDirectory;

        public SubdirectoryFileContainer(FileContainer container, string subDirectory) {
            if (String.IsNullOrEmpty(subDirectory)) {
                throw new ArgumentException("subDirectory");
            }

            this.container = container;
            this.subDirectory = subDirectory;
        }

        /// <summary>
        /// The clone wraps a clone of the inner container and keeps the same subdirectory.
        /// </summary>
        public override FileContainer Clone() {
            return new SubdirectoryFileContainer(container.Clone(), subDirectory);
        }

        public override bool Contains(string fileName) {
            return container.Contains(System.IO.Path.Combine(subDirectory, fileName));
        }

        public override System.IO.Stream Create(string name) {
            return container.Create(System.IO.Path.Combine(subDirectory, name));
        }

        public override System.IO.Stream OpenRead(string fileName) {
            return container.OpenRead(System.IO.Path.Combine(subDirectory, fileName));
        }

        public override string Name {
            get { return subDirectory; }
        }

        /// <summary>
        /// Cuts the subdirectory length plus one separator character from the start of each name,
        /// so with "maps", the name "maps/a.xml" becomes "a.xml". It does this in place on the
        /// array returned by the wrapped container. A name shorter than that prefix makes Substring
        /// throw.
        /// </summary>
        public override string[] Names {
            get {
                string[] names = container.Names;
                for (int i = 0; i < names.Length; i++) {
                    names[i] = names[i].Substring(subDirectory.Length + 1);
                }
                return names;
            }
        }
    }
}
