using System;
using System.IO;
using System.IO.IsolatedStorage;
using Xunit;

// Stores share files in the application's isolated store, so tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Torrerio.Tests
{
    /// <summary>
    /// Test helpers: deletes store files before a test, and reads what the stand-ins print.
    /// </summary>
    public static class Store
    {
        public static void Delete(params string[] fileNames)
        {
            using (var appStorage = IsolatedStorageFile.GetUserStoreForApplication())
            {
                foreach (var fileName in fileNames)
                {
                    if (appStorage.FileExists(fileName))
                    {
                        appStorage.DeleteFile(fileName);
                    }
                }
            }
        }

        /// <summary>
        /// Runs the action and returns what it printed to the console.
        /// </summary>
        public static string Printed(Action action)
        {
            var original = Console.Out;
            var writer = new StringWriter();
            Console.SetOut(writer);
            try
            {
                action();
            }
            finally
            {
                Console.SetOut(original);
            }
            return writer.ToString();
        }
    }
}
