/*
 * Checks the 3x3 moving game whose centre is no point and is shown as a space. A first click
 * selects a black piece, marked *, and a second click moves it.
 */
using Xunit;

public class WeiDu
{
    [Fact]
    public void ASelectedBlackPieceMovesAndTheComputerAnswers()
    {
        Play.Open("weidu");
        Assert.Equal("WWW/. ./*BB", Play.Board(Host.Command("0 0")));
        Assert.Equal("WW./B W/.BB", Play.Board(Host.Command("0 1")));
    }

    [Fact]
    public void PiecesThatCanNoLongerMoveAreTaken()
    {
        Play.Open("weidu");
        Play.Lay("WWB", ". .", "BBW");
        Play.Click(0, 0);
        Play.Click(0, 1);
        Assert.Equal("WWB/B ./.BW", Play.Board(Host.Screen()));
        Play.Click(1, 0);
        // The two top whites are now boxed in and are taken, while the bottom-right white can
        // still step left.
        Play.Click(2, 1);
        Assert.Equal("..B/B B/..W", Play.Board(Host.Screen()));
    }

    [Fact]
    public void ASideLeftWithNoPiecesLoses()
    {
        Play.Open("weidu");
        Play.Lay("..B", "B B", "..W");
        Host.Command("0 1");
        Assert.Contains("\nMessage: 你赢了\n", Host.Command("1 0"));
        Host.Command("restart");
        Play.Lay("W.W", "B .", ".W.");
        Host.Command("0 1");
        Assert.Contains("\nMessage: 你输了\n", Host.Command("0 0"));
    }
}
