using System.Linq;
using System.Reflection;
using StandIn;
using TMPro;
using UnityEngine;
using VContainer;
using Xunit;

namespace Tests
{
    public class StartTests : Play
    {
        [Fact]
        public void GameStartInjectsDropsTheFirstFrogAndFades()
        {
            Boot("Game_Rose");
            var unfilled = Engine.RootObjects().SelectMany(r => r.GetComponentsInChildren<MonoBehaviour>(true))
                .SelectMany(c => c.GetType().GetFields(BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public)
                    .Where(f => f.IsDefined(typeof(InjectAttribute)) && f.GetValue(c) == null).Select(f => $"{c.GetType().Name}.{f.Name}"));
            Assert.Empty(unfilled);
            var inner = Obj("OfferingTable/FrogSpot/BigFrog1(Clone)/Animator/Inner").transform;
            Assert.True(inner.localPosition.y > 50);
            Assert.Equal(new[] { "Основа (пусто)", "Доп. (пусто)", "Доп. (пусто)" },
                new[] { "Base", "Liquid", "Extra" }.Select(s => Get<TMP_Text>($"Canvas/Hotbar/{s}/Label").text));
            Do("wait 1");
            Assert.Equal(1f, Get<UnityEngine.UI.Image>("Canvas/Fader").color.a);
            Do("wait 3");
            Assert.Equal(0f, inner.localPosition.y, 3);
            Assert.Null(Obj("Canvas").transform.Find("Fader"));
            NoErrors();
        }
    }
}
