/*
 * Gives each test its own empty folder under the system temp path, made in the constructor and
 * deleted with all its contents in Dispose. The assembly attribute makes xUnit run this test
 * assembly's tests one at a time.
 */
using System;
using System.IO;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace XMLParser.Tests
{
    /// <summary>A fresh folder for one test's XML stores, removed afterwards.</summary>
    public abstract class TempFolder : IDisposable
    {
        /// <summary>
        /// xUnit builds a new instance for each test, so the new GUID gives each test a distinct
        /// folder.
        /// </summary>
        protected readonly string Dir = Path.Combine(Path.GetTempPath(), "XMLParser.Tests." + Guid.NewGuid().ToString("N"));

        protected TempFolder()
        {
            Directory.CreateDirectory(Dir);
        }

        public void Dispose()
        {
            Directory.Delete(Dir, true);
        }
    }
}
