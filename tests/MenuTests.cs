using Misc;
using StandIn;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Tests
{
    public class MenuTests : Play
    {
        [Fact]
        public void PlayPulsesAndLoadsTheGame()
        {
            Boot("Menu");
            Do("wait 0.5");
            Assert.True(Obj("Canvas/MainArea/Play").transform.localScale.x > 1.02f);
            Do("click Canvas/MainArea/Play");
            Assert.Equal("Game_Rose", SceneManager.GetActiveScene().name);
            NoErrors();
        }
    }
}
