// The host's part, in place of Unity and the scene files: builds each scene's objects as its scene file would,
// reads the player's clicks as typed lines and prints the screen as text.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Object = UnityEngine.Object;

/// <summary>
/// Holds the state of the currently loaded scene, which Build sets and which Command, Point and
/// Screen read, so a new LoadScene replaces it all at once.
/// </summary>
public static class Host
{
    /// <summary>
    /// Name of the loaded scene, printed as the screen header and in the reply to commands that
    /// match nothing.
    /// </summary>
    static string scene;
    /// <summary>
    /// Parent of the board's point buttons; it stays null in the menu scene, so Point finds nothing
    /// there and Screen draws no grid.
    /// </summary>
    static Transform board;
    /// <summary>
    /// Set only by the menu scene; in the other scenes it stays null, so a `volume` command falls
    /// through to the "has nothing for" reply.
    /// </summary>
    static Slider slider;
    /// <summary>
    /// Named buttons keyed by object name; a repeated name replaces the earlier entry, and Build
    /// clears the map so buttons from the previous scene can't be clicked.
    /// </summary>
    static readonly Dictionary<string, Button> buttons = new Dictionary<string, Button>();

    public static void Main()
    {
        // UTF-8 output lets the non-ASCII scene names in the header print as they are.
        Console.OutputEncoding = Encoding.UTF8;
        Console.Write(Start());
        string line;
        // Reads commands until input ends, printing the screen after each one.
        while ((line = Console.ReadLine()) != null)
        {
            Console.Write(Command(line));
        }
    }

    public static string Start()
    {
        // The builder must be set before LoadScene, because LoadScene calls it straight away to
        // create the scene's objects.
        SceneManager.sceneBuilder = Build;
        SceneManager.LoadScene("主场景");
        return Run();
    }

    // `x y` clicks a board point, a word the button of that name, `volume V` moves the slider.
    public static string Command(string line)
    {
        // Dropping empty entries lets "1  2", with two spaces, still split into exactly two words.
        string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        Button button = null;
        // Numbers are tried first, so "2 1" is always a board point and never a button name.
        if (words.Length == 2 && int.TryParse(words[0], out int x) && int.TryParse(words[1], out int y))
        {
            button = Point(x, y);
        }
        else if (words.Length == 2 && words[0] == "volume" && slider != null && float.TryParse(words[1], NumberStyles.Float, CultureInfo.InvariantCulture, out float volume))
        {
            // The volume is set without any click, then frames run and the new screen is returned.
            slider.value = volume;
            return Run();
        }
        else if (words.Length == 1 && buttons.TryGetValue(words[0], out Button named) && named.gameObject.activeInHierarchy)
        {
            // A named button counts only while active in the hierarchy; "close" sits under the
            // help panel, so it matches only while that panel is shown.
            button = named;
        }
        if (button == null)
        {
            // No frames run here, so the game state is unchanged.
            return $"{scene} has nothing for: {line}\n";
        }
        // A button that isn't interactable still uses up the command and runs frames, but its
        // handler is not called.
        if (button.interactable)
        {
            button.onClick();
        }
        return Run();
    }

    // Runs frames until every coroutine has finished, and one more for the Updates that follow it.
    public static string Run()
    {
        // The do-while runs at least one frame even when nothing is waiting.
        do
        {
            PlayerLoop.Frame();
        }
        while (PlayerLoop.Waiting);
        PlayerLoop.Frame();
        return Screen();
    }

    public static Button Point(int x, int y)
    {
        // Matches only children of the board whose position equals the whole-number coordinates
        // exactly, and takes the first such button; without a board it always returns null.
        return Object.FindObjectsOfType<Button>().FirstOrDefault(b => board != null && b.transform.parent == board
            && b.transform.position.x == x && b.transform.position.y == y);
    }

    public static string Screen()
    {
        StringBuilder screen = new StringBuilder($"== {scene} ==\n");
        if (board != null)
        {
            // The grid size comes from the number of point buttons: more than 9 gives a 4×4 grid,
            // so 16 points print as 4 and 9 points as 3.
            int size = Object.FindObjectsOfType<Button>().Count(b => b.transform.parent == board) > 9 ? 4 : 3;
            // Rows print from the top, y = size−1, down to 0, so row 0 sits just above the column
            // labels.
            for (int y = size - 1; y >= 0; y--)
            {
                screen.Append(y);
                for (int x = 0; x < size; x++)
                {
                    Button point = Point(x, y);
                    Sprite sprite = point?.GetComponent<Image>().sprite;
                    // An empty cell prints a space, a point with no sprite prints '.', the
                    // highLight sprite prints '*', and any other sprite prints the first letter of
                    // its name, so "Black" becomes 'B'.
                    screen.Append(' ').Append(point == null ? ' ' : sprite == null ? '.' : sprite.name == "highLight" ? '*' : sprite.name[0]);
                }
                screen.Append('\n');
            }
            // The two leading spaces line the column numbers up under the cells, after the row
            // label and its space.
            screen.Append("  " + string.Join(" ", Enumerable.Range(0, size)) + "\n");
        }
        foreach (Text text in Object.FindObjectsOfType<Text>())
        {
            screen.Append($"{text.gameObject.name}: {text.text}\n");
        }
        // Prints "help" while any openHelp's panel is active.
        if (Object.FindObjectsOfType<openHelp>().Any(h => h.help.activeSelf))
        {
            screen.Append("help\n");
        }
        foreach (AudioSource music in Object.FindObjectsOfType<AudioSource>().Where(a => a.isPlaying))
        {
            screen.Append("music: " + music.volume.ToString(CultureInfo.InvariantCulture) + "\n");
        }
        foreach (AudioClip clip in AudioSource.played)
        {
            screen.Append("sound: " + clip.name + "\n");
        }
        // Clearing the clips after listing them makes each sound appear on exactly one screen.
        AudioSource.played.Clear();
        return screen.ToString();
    }

    // Each scene's objects, components and public fields, as its scene file would hold them.
    static void Build(string name)
    {
        // All scene state is reset first, so fields left over from the previous scene can't leak
        // into this one.
        scene = name;
        board = null;
        slider = null;
        buttons.Clear();
        if (name == "主场景")
        {
            GameObject menu = new GameObject("menu");
            enterGame enter = menu.AddComponent<enterGame>();
            menu.AddComponent<AudioSource>();
            playmusic player = menu.AddComponent<playmusic>();
            player.music = Asset<AudioClip>("menu music");
            // The chained assignment gives the same Slider to both the music player and the host,
            // so `volume` commands reach the slider that the player holds.
            player.slider = slider = new GameObject("slider").AddComponent<Slider>();
            openHelp help = menu.AddComponent<openHelp>();
            help.help = new GameObject("help panel");
            help.help.SetActive(false);
            AddButton("daogangan", enter.enterdaogangan, null);
            AddButton("yitiaolong", enter.enteryitiaolong, null);
            AddButton("weidu", enter.enterweidu, null);
            AddButton("help", help.open, null);
            // Parenting "close" under the help panel keeps it unclickable while the panel is
            // hidden.
            AddButton("close", help.close, help.help.transform);
            return;
        }
        Transform reference = new GameObject("reference").transform;
        Transform reference2 = new GameObject("reference2").transform;
        // The two reference transforms are one unit apart on x.
        reference2.position = new Vector3(1, 0, 0);
        board = new GameObject("board").transform;
        GameObject messageBox = new GameObject("MessageBox");
        Text message = new GameObject("Message").AddComponent<Text>();
        message.transform.parent = messageBox.transform;
        // MessageBox starts hidden, and the Message text is its child.
        messageBox.SetActive(false);
        GameObject sound = new GameObject("sound");
        sound_effect effect = sound.AddComponent<sound_effect>();
        effect.audioSrc = sound.AddComponent<AudioSource>();
        effect.putchess = Asset<AudioClip>("putchess");
        GameObject musicPlayer = new GameObject("music");
        musicPlayer.AddComponent<AudioSource>();
        musicPlayer.AddComponent<music>().mymusic = Asset<AudioClip>("game music");
        AddButton("back", musicPlayer.AddComponent<backMenu>().back, null);
        // A single point object that carries the Image, the Button and whichever piece component
        // the branch below adds.
        GameObject piece = new GameObject("point");
        Image image = piece.AddComponent<Image>();
        Button button = piece.AddComponent<Button>();
        GameObject manager = new GameObject("manager");
        // Any scene name besides the three handled by name falls to the last branch.
        if (name == "捣杆杆")
        {
            gameManger game = manager.AddComponent<gameManger>();
            game.BlackScore = new GameObject("BlackScore").AddComponent<Text>();
            game.WhiteScore = new GameObject("WhiteScore").AddComponent<Text>();
            game.NowChess = new GameObject("NowChess").AddComponent<Text>();
            game.error = new GameObject("error");
            game.error.SetActive(false);
            (game.MessageBox, game.Message) = (messageBox, message);
            (game.ChessReference, game.ChessReference2, game.ChessParent) = (reference, reference2, board);
            chess point = game.ChessPrefab = piece.AddComponent<chess>();
            (point.ChessImage, point.Chessbutton, point.Black, point.White) = (image, button, Asset<Sprite>("Black"), Asset<Sprite>("White"));
            // Wires the point's button to that same point's own handler.
            button.onClick = point.OnClick;
            AddButton("restart", game.RestarGame, null);
        }
        else if (name == "一条龙")
        {
            YGameManager game = manager.AddComponent<YGameManager>();
            (game.MessageBox, game.Message) = (messageBox, message);
            (game.yChessReference, game.yChessReference2, game.ychessPaient) = (reference, reference2, board);
            Ychess point = game.yChessPrefab = piece.AddComponent<Ychess>();
            (point.ChessImage, point.Chessbutton, point.Black, point.White) = (image, button, Asset<Sprite>("Black"), Asset<Sprite>("White"));
            point.highLight = Asset<Sprite>("highLight");
            button.onClick = point.OnClick;
            AddButton("restart", game.restartGame, null);
        }
        else
        {
            gameManager_3 game = manager.AddComponent<gameManager_3>();
            (game.MessageBox, game.Message) = (messageBox, message);
            (game.chessRf_1, game.chessRf_2, game.chessParent) = (reference, reference2, board);
            chess_3 point = game.ChessPrefab = piece.AddComponent<chess_3>();
            (point.ChessImage, point.Chessbutton, point.Black, point.White) = (image, button, Asset<Sprite>("Black"), Asset<Sprite>("White"));
            point.highLight = Asset<Sprite>("highLight");
            button.onClick = point.Onclick;
            AddButton("restart", game.restart, null);
        }
    }

    /// <summary>
    /// A null parent leaves the button at the root, so it stays active unless it is hidden itself.
    /// </summary>
    static void AddButton(string name, Action handler, Transform parent)
    {
        GameObject button = new GameObject(name);
        button.transform.parent = parent;
        buttons[name] = button.AddComponent<Button>();
        buttons[name].onClick = handler;
    }

    /// <summary>
    /// Assets are only named objects; Screen tells sprites apart by this name alone.
    /// </summary>
    static T Asset<T>(string name) where T : Object, new()
    {
        return new T { name = name };
    }
}
