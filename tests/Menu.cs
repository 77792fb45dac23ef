/*
 * Checks the main scene. Its music starts at the volume saved under "volume", or at 0.5 when
 * nothing is saved. The slider shows and saves that value, help opens and closes, and each game
 * button opens its scene while back returns.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class Menu
{
    [Fact]
    public void OpensOnTheMenuWithItsMusicAtTheSavedVolume()
    {
        PlayerPrefs.DeleteAll();
        Assert.Contains("\nmusic: 0.5\n", Host.Start());
        Assert.Equal(0.5f, Object.FindObjectsOfType<Slider>()[0].value);

        PlayerPrefs.SetFloat("volume", 0.3f);
        string screen = Host.Start();
        Assert.StartsWith("== 主场景 ==\n", screen);
        Assert.Contains("\nmusic: 0.3\n", screen);
        Assert.Equal(0.3f, Object.FindObjectsOfType<Slider>()[0].value);
    }

    [Fact]
    public void TheSliderSetsAndSavesTheVolumeThatAGamePlaysAt()
    {
        Host.Start();
        Assert.Contains("\nmusic: 0.7\n", Host.Command("volume 0.7"));
        Assert.Equal(0.7f, PlayerPrefs.GetFloat("volume"));
        // The game scene's music reads the saved value, so it also plays at 0.7.
        Assert.Contains("\nmusic: 0.7\n", Host.Command("weidu"));
    }

    [Fact]
    public void HelpOpensAndCloses()
    {
        Host.Start();
        Assert.Contains("\nhelp\n", Host.Command("help"));
        Assert.DoesNotContain("\nhelp\n", Host.Command("close"));
        // With help already closed, a second close is not handled, and the host answers with one
        // line naming the scene.
        Assert.Equal("主场景 has nothing for: close\n", Host.Command("close"));
    }

    [Fact]
    public void EachGameOpensFromTheMenuAndGoesBackToIt()
    {
        Host.Start();
        foreach ((string button, string scene) in new[] { ("daogangan", "捣杆杆"), ("yitiaolong", "一条龙"), ("weidu", "围堵棋") })
        {
            Assert.StartsWith($"== {scene} ==\n", Host.Command(button));
            Assert.StartsWith("== 主场景 ==\n", Host.Command("back"));
        }
    }
}
