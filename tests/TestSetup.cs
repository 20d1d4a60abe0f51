using System.IO;
using UnityEngine;
using Xunit;

// The engine is one static world: tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    static class Fresh
    {
        // An empty world with PlayerPrefs in a temporary file of its own.
        public static string World()
        {
            Engine.Reset();
            // A random file name keeps each test's saved prefs apart from those of every other
            // run.
            string prefs = Path.Combine(Path.GetTempPath(), "zakera-" + Path.GetRandomFileName() + ".txt");
            PlayerPrefs.path = prefs;
            return prefs;
        }
    }
}
