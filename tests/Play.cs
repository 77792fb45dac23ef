using System.Linq;
using UnityEngine.UI;
using Xunit;

// The scenes share the engine's static state, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

static class Play
{
    // Starts the game and opens a game scene from the menu, as the player does.
    public static string Open(string button)
    {
        Host.Start();
        return Host.Command(button);
    }

    // Lays a position with the pieces' own ChangState: rows from the top, B black, W white, . empty.
    public static void Lay(params string[] rows)
    {
        for (int r = 0; r < rows.Length; r++)
        {
            for (int x = 0; x < rows[r].Length; x++)
            {
                // Row r counts from the top and y from the bottom. With four rows, row 0 is y = 3.
                Button point = Host.Point(x, rows.Length - 1 - r);
                // '.' gives 0, 'B' 1 and 'W' 2. Any other character, such as the space of a
                // board's gap, gives -1.
                int state = ".BW".IndexOf(rows[r][x]);
                // A point holds just one of the three piece kinds, so the other two calls find no
                // component and do nothing. A point the board lacks gives null and is skipped.
                point?.GetComponent<chess>()?.ChangState((chess.State)state);
                point?.GetComponent<Ychess>()?.ChangState((Ychess.State)state);
                point?.GetComponent<chess_3>()?.ChangState((chess_3.State)state);
            }
        }
    }

    // Clicks a point and runs no frame, so the board can be read before the computer answers.
    public static void Click(int x, int y)
    {
        Host.Point(x, y).onClick();
    }

    // The screen's board, rows from the top joined by '/'.
    public static string Board(string screen)
    {
        // A board line such as "2 W . B" keeps its even-indexed characters, "2W.B", then drops the
        // row digit, which gives "W.B". The scene title line comes first and is skipped.
        return string.Join("/", screen.Split('\n').Skip(1).TakeWhile(l => l.Length > 0 && char.IsDigit(l[0]))
            .Select(l => string.Concat(l.Where((c, i) => i % 2 == 0).Skip(1))));
    }
}
