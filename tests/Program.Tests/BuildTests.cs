using System.Reflection;
using Xunit;

// WinForms under Mono (libgdiplus, fontconfig) is not thread-safe: run the tests one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Program.Tests
{
    public class BuildTests
    {
        [Fact]
        public void StudioAssemblyLoads()
        {
            Assembly studio = Assembly.Load("WelreVio");
            Assert.NotEmpty(studio.GetTypes());
        }
    }
}
