using Xunit;

namespace Garreren.Tests
{
    public class SmokeTests
    {
        [Fact]
        public void LibraryLoadsWithTheVersionThatTheConsoleAsksFor()
        {
            var asm = System.Reflection.Assembly.Load("Garreren.FEPE.PreSC, Version=2.3.0.0, Culture=neutral, PublicKeyToken=null");
            Assert.Equal("2.3.0.0", asm.GetName().Version.ToString());
        }
    }
}
