/*
 * Checks the 4x4 placing game as a player would play it. Clicks and commands give x from the left
 * and y from the bottom, while board strings list rows from the top, so point (1,1) is the second
 * character of the third row.
 */
using UnityEngine;
using Xunit;

public class DaoGanGan
{
    [Fact]
    public void BlackIsPlacedOnAnEmptyPointAndTheComputerAnswers()
    {
        Play.Open("daogangan");
        Play.Click(1, 1);
        PlayerLoop.Frame();
        Assert.Contains("\nNowChess: 电脑正在思考\n", Host.Screen());
        // Click ran no frame, so the status could be read while the computer was still to move;
        // Run then lets it answer, here at (0,0).
        string screen = Host.Run();
        Assert.Equal("..../..../.B../W...", Play.Board(screen));
        Assert.Contains("\nBlackScore: 1\nWhiteScore: 1\nNowChess: 请玩家落子\n", screen);
        Assert.Equal(screen, Host.Command("1 1"));
    }

    [Theory]
    [InlineData("W.../W.../W.../.WWW", 0, 0, "..../..../..../B...")]
    [InlineData("..../.W../..BW/.B..", 1, 1, "..../..../.BB./.B..")]
    [InlineData("W.../W.../.BWW/B...", 0, 1, "..../..../BB../B...")]
    [InlineData(".W../.B../.W../W.WW", 1, 0, ".W../.B../.W../WBWW")]
    public void APieceTakesTheWhitesOfItsColumnAndRowByTheLineRules(string position, int x, int y, string after)
    {
        Play.Open("daogangan");
        Play.Lay(position.Split('/'));
        Play.Click(x, y);
        Assert.Equal(after, Play.Board(Host.Screen()));
    }

    [Theory]
    [InlineData("BBBBBBBBB", "你赢了")]
    [InlineData("WWWWWWWWW", "你输了")]
    [InlineData("BBBBBWWWW", "平 局")]
    public void AFullBoardShowsTheResultUntilRestart(string inner, string result)
    {
        Play.Open("daogangan");
        Play.Lay("BWW.", inner[..3] + "W", inner[3..6] + "W", inner[6..] + "B");
        Assert.Contains($"\nMessage: {result}\n", Host.Command("3 3"));
        string screen = Host.Command("restart");
        Assert.DoesNotContain("Message", screen);
        Assert.Equal("..../..../..../....", Play.Board(screen));
    }
}
