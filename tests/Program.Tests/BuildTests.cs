using System.Reflection;
using Xunit;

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
