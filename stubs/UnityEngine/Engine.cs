// A stand-in for the Unity engine, which can't run here: only the members that src/Assets and the host
// example call, and a small player loop that calls Awake, Start, Update and coroutines on its own clock.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        public string name;

        // A real copy: the clone's fields that pointed at the original's own object or components point at the clone's.
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object
        {
            // Unlike Unity, which copies the whole hierarchy of children and applies the given
            // rotation, this stub copies only the source's own components, makes no child objects
            // and ignores the rotation argument.
            GameObject source = original as GameObject ?? (original as Component).gameObject;
            GameObject copy = new GameObject(source.name + "(Clone)");
            Dictionary<Object, Object> clones = new Dictionary<Object, Object> { [source] = copy, [source.transform] = copy.transform };
            foreach (Component component in source.components.Where(c => c is not Transform))
            {
                clones[component] = (Object)component.MemberwiseClone();
                copy.components.Add((Component)clones[component]);
            }
            foreach (Component clone in copy.components)
            {
                for (Type type = clone.GetType(); type != typeof(Object); type = type.BaseType)
                {
                    foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        object value = field.GetValue(clone);
                        if (value is Object target && clones.TryGetValue(target, out Object own))
                        {
                            field.SetValue(clone, own);
                        }
                        else if (value is Delegate call && call.Target is Object owner && clones.TryGetValue(owner, out own))
                        {
                            field.SetValue(clone, Delegate.CreateDelegate(call.GetType(), own, call.Method));
                        }
                    }
                }
            }
            copy.transform.position = position;
            copy.transform.parent = parent;
            copy.SetActive(source.activeSelf);
            foreach (Component clone in copy.components)
            {
                PlayerLoop.Awake(clone);
            }
            return (T)clones[original];
        }

        // Active objects only, as Unity finds them.
        public static T[] FindObjectsOfType<T>() where T : Object
        {
            return PlayerLoop.objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components).OfType<T>().ToArray();
        }
    }

    public class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        bool active = true;

        public GameObject(string name)
        {
            this.name = name;
            PlayerLoop.objects.Add(this);
            transform = AddComponent<Transform>();
        }

        public Transform transform { get; }

        public bool activeSelf => active;

        public bool activeInHierarchy => active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            // Unity calls Awake on an object's scripts when that object is first activated; this
            // stub only sets the flag, so a component added while its object was inactive is never
            // awakened.
            active = value;
        }

        public T AddComponent<T>() where T : Component, new()
        {
            T component = new T { gameObject = this };
            components.Add(component);
            PlayerLoop.Awake(component);
            return component;
        }

        public T GetComponent<T>()
        {
            return components.OfType<T>().FirstOrDefault();
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }

        public Transform transform => gameObject.transform;

        public T GetComponent<T>()
        {
            return gameObject.GetComponent<T>();
        }
    }

    public class Transform : Component
    {
        public Vector3 position;
        public Transform parent;
    }

    public class Behaviour : Component
    {
    }

    public class MonoBehaviour : Behaviour
    {
        /// <summary>
        /// Unity returns a Coroutine and stops the routine when its object is deactivated; this
        /// stub returns nothing and goes on resuming the routine whatever state the owner is in.
        /// </summary>
        public void StartCoroutine(IEnumerator routine)
        {
            PlayerLoop.Resume(this, routine);
        }
    }

    public class WaitForSeconds
    {
        public readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    // Unity's player loop, on a clock of its own: each Frame moves it on by deltaTime seconds.
    public static class PlayerLoop
    {
        public const float deltaTime = 0.1f;
        static float time;
        internal static readonly List<GameObject> objects = new List<GameObject>();
        static readonly HashSet<MonoBehaviour> started = new HashSet<MonoBehaviour>();
        static readonly List<(MonoBehaviour owner, IEnumerator routine, float wake)> waiting = new List<(MonoBehaviour, IEnumerator, float)>();

        // Some coroutine is still waiting.
        public static bool Waiting => waiting.Count > 0;

        public static void Frame()
        {
            time += deltaTime;
            foreach (MonoBehaviour behaviour in Object.FindObjectsOfType<MonoBehaviour>())
            {
                if (started.Add(behaviour))
                {
                    Call(behaviour, "Start");
                }
            }
            foreach (MonoBehaviour behaviour in Object.FindObjectsOfType<MonoBehaviour>().Where(started.Contains))
            {
                Call(behaviour, "Update");
            }
            foreach (var due in waiting.Where(w => w.wake <= time + 0.001f).ToList())
            {
                waiting.Remove(due);
                Resume(due.owner, due.routine);
            }
        }

        // The current scene ends: its objects and coroutines are gone.
        internal static void Clear()
        {
            objects.Clear();
            started.Clear();
            waiting.Clear();
        }

        internal static void Awake(Component component)
        {
            if (component is MonoBehaviour behaviour && component.gameObject.activeInHierarchy)
            {
                Call(behaviour, "Awake");
            }
        }

        internal static void Resume(MonoBehaviour owner, IEnumerator routine)
        {
            if (routine.MoveNext())
            {
                // Anything yielded other than WaitForSeconds, null included, wakes at the current
                // time. So a routine that yields it during Start or Update is resumed again later
                // in the same Frame, not on the next frame as in Unity.
                waiting.Add((owner, routine, time + (routine.Current is WaitForSeconds wait ? wait.seconds : 0)));
            }
        }

        static void Call(MonoBehaviour behaviour, string message)
        {
            behaviour.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, Type.EmptyTypes)?.Invoke(behaviour, null);
        }
    }

    public struct Vector2
    {
        public float x;
        public float y;

        public Vector2(float x, float y)
        {
            this.x = x;
            this.y = y;
        }

        public static Vector2 zero => new Vector2(0, 0);

        public static Vector2 operator +(Vector2 a, Vector2 b) => new Vector2(a.x + b.x, a.y + b.y);

        public static implicit operator Vector3(Vector2 v) => new Vector3(v.x, v.y, 0);
    }

    public struct Vector3
    {
        public float x;
        public float y;
        public float z;

        public Vector3(float x, float y, float z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }
    }

    public struct Quaternion
    {
        public static Quaternion identity => new Quaternion();
    }

    public struct Color
    {
        public float r;
        public float g;
        public float b;
        public float a;

        public Color(float r, float g, float b, float a)
        {
            this.r = r;
            this.g = g;
            this.b = b;
            this.a = a;
        }
    }

    // Art and sound are blank placeholders that carry only a name.
    public class Sprite : Object
    {
    }

    public class AudioClip : Object
    {
    }

    // Plays nothing: the host shows the music's volume and each one-shot clip instead.
    public class AudioSource : Behaviour
    {
        public static readonly List<AudioClip> played = new List<AudioClip>();
        public AudioClip clip;
        public bool loop;
        public float volume = 1;

        public bool isPlaying { get; private set; }

        public void Play()
        {
            isPlaying = true;
        }

        public void PlayOneShot(AudioClip clip)
        {
            played.Add(clip);
        }
    }

    // Kept for the run only.
    public static class PlayerPrefs
    {
        static readonly Dictionary<string, float> floats = new Dictionary<string, float>();

        public static float GetFloat(string key, float defaultValue = 0)
        {
            return floats.TryGetValue(key, out float value) ? value : defaultValue;
        }

        public static void SetFloat(string key, float value)
        {
            floats[key] = value;
        }

        public static void DeleteAll()
        {
            floats.Clear();
        }
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            // Unity writes the message to its console; this stub writes it to standard error.
            Console.Error.WriteLine(message);
        }
    }

    public static class Random
    {
        static readonly System.Random random = new System.Random();

        public static int Range(int min, int max)
        {
            return random.Next(min, max);
        }
    }
}
