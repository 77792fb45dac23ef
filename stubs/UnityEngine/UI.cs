// A stand-in for Unity's UI and scene loading, which can't run here: only the members that src/Assets
// and the host example call.
using System;

namespace UnityEngine.UI
{
    public class Text : Behaviour
    {
        public string text;
    }

    public class Image : Behaviour
    {
        public Sprite sprite;
        public Color color;
    }

    // The scene file's wiring of a click to its handler; Instantiate points a clone's at the clone's own handler.
    public class Button : Behaviour
    {
        public bool interactable = true;
        public Action onClick;
    }

    public class Slider : Behaviour
    {
        public float value;
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        // What each scene holds: the host builds its objects, as Unity would load them from the scene file.
        public static Action<string> sceneBuilder;

        public static void LoadScene(string sceneName)
        {
            PlayerLoop.Clear();
            sceneBuilder(sceneName);
        }
    }
}
