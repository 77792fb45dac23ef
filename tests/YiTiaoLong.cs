/*
 * Checks the 3x3 moving game that has a centre point. A click selects a black, marked *, and a
 * click on a reachable empty point moves it; the computer answers when a command runs.
 */
using Xunit;

public class YiTiaoLong
{
    [Fact]
    public void ASelectedBlackPieceMovesAndTheComputerAnswers()
    {
        Play.Open("yitiaolong");
        Assert.Equal("WWW/.../*BB", Play.Board(Host.Command("0 0")));
        // (2,1) is not next to (0,0), so nothing changes and the selection stays.
        Assert.Equal("WWW/.../*BB", Play.Board(Host.Command("2 1")));
        Assert.Equal("WW./B.W/.BB", Play.Board(Host.Command("0 1")));
        Assert.Equal("WW./B.W/.BB", Play.Board(Host.Command("2 1")));
    }

    [Fact]
    public void ADiagonalMoveGoesOnlyToOrFromTheCentre()
    {
        Play.Open("yitiaolong");
        Host.Command("1 0");
        Assert.Equal("WWW/.../B*B", Play.Board(Host.Command("0 1")));
        Host.Command("0 0");
        Play.Click(1, 1);
        Assert.Equal("WWW/.B./.BB", Play.Board(Host.Screen()));
        Play.Click(1, 1);
        Play.Click(0, 0);
        Assert.Equal("WWW/.../BBB", Play.Board(Host.Screen()));
    }

    [Fact]
    public void ALineOfThreeThroughTheCentreEndsTheGame()
    {
        Play.Open("yitiaolong");
        Host.Command("0 0");
        Host.Command("0 1");
        Play.Lay("B.B", "W.W", "WB.");
        Host.Command("0 2");
        Assert.Contains("\nMessage: 你输了\n", Host.Command("1 2"));
        Host.Command("restart");
        Play.Lay("WWB", "...", "BBW");
        Host.Command("1 0");
        // Moving the bottom black to the centre joins it with the top-right and bottom-left blacks
        // on a diagonal.
        Assert.Contains("\nMessage: 你赢了\n", Host.Command("1 1"));
        string screen = Host.Command("restart");
        Assert.DoesNotContain("Message", screen);
        Assert.Equal("WWW/.../BBB", Play.Board(screen));
    }
}
