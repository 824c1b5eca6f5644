using Hex4.Example;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Hex4.Tests
{
    public class StartTests
    {
        [Fact]
        public void SplashLoadsTheLoadingSceneAfterItsWaits()
        {
            Host.Start();
            Host.Run(30);
            Assert.Null(GameObject.Find("Loading"));
            Host.Run(60);
            Assert.NotNull(GameObject.Find("Loading"));
            Assert.Empty(FrameDriver.Exceptions);
        }
    }
}
