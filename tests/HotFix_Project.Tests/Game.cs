using System;
using System.IO;
using Xunit;

// Every test starts the program afresh in this process, so tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace HotFix_Project.Tests
{
    /// <summary>Starts the program the way the host example does, on the shipped data.</summary>
    public static class Game
    {
        public static readonly string Data = Path.Combine(AppContext.BaseDirectory, "data");

        public static void Boot(string dataDir = null)
        {
            Program.Boot(dataDir ?? Data);
        }
    }
}
