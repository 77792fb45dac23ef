/*
 * Checks that a player's move plays putchess in each game; in yitiaolong, selecting a piece alone
 * plays nothing.
 */
using Xunit;

public class Sound
{
    [Fact]
    public void EachMoveOfThePlayerPlaysThePutPieceSound()
    {
        Play.Open("daogangan");
        Assert.Contains("\nsound: putchess\n", Host.Command("0 0"));
        Host.Command("back");
        Host.Command("yitiaolong");
        Assert.DoesNotContain("sound", Host.Command("0 0"));
        Assert.Contains("\nsound: putchess\n", Host.Command("0 1"));
        Host.Command("back");
        Host.Command("weidu");
        Host.Command("0 0");
        Assert.Contains("\nsound: putchess\n", Host.Command("0 1"));
    }
}
