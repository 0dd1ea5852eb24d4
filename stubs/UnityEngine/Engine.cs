// Stand-in for the Unity engine's services (Time, Application, Screen, Input, Debug, WWW, WaitForSeconds, Resources)
// and built-in components (Sprite, SpriteRenderer, Animator, AudioSource, AudioClip, ParticleSystem, Rigidbody2D,
// Camera, colliders, Physics, Physics2D): the members the game's scripts call. Not the engine: a plain stand-in;
// nothing is drawn or heard, what is played is printed.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public static class Time
    {
        public static float deltaTime => 1f / (Application.targetFrameRate > 0 ? Application.targetFrameRate : 30);
        public static float time { get; internal set; }
        public static float timeSinceLevelLoad { get; internal set; }
        public static int frameCount { get; internal set; }
    }

    public static class Application
    {
        public static int targetFrameRate = -1;
        public static string loadedLevelName { get; internal set; } = string.Empty;

        /// <summary>A folder: $PERSISTENT_DATA_PATH, else .game-data in the user's home.</summary>
        public static string persistentDataPath { get; internal set; } =
            Environment.GetEnvironmentVariable("PERSISTENT_DATA_PATH") ??
            Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".game-data");

        /// <summary>The scene is built by the host at the end of the frame.</summary>
        public static void LoadLevel(string name) => PlayerLoop.pendingLevel = name;

        /// <summary>Prints the address; it is never fetched.</summary>
        public static void OpenURL(string url) => PlayerLoop.Log("OpenURL: " + url);
    }

    public static class Screen
    {
        public static int width => 480;
        public static int height => 800;
    }

    /// <summary>The mouse (touch) state, fed by the host before each frame.</summary>
    public static class Input
    {
        internal static bool down, held, up;
        public static Vector3 mousePosition { get; internal set; }
        public static bool GetMouseButtonDown(int button) => button == 0 && down;
        public static bool GetMouseButton(int button) => button == 0 && held;
        public static bool GetMouseButtonUp(int button) => button == 0 && up;
    }

    public static class Debug
    {
        public static void Log(object message) => PlayerLoop.Log(message?.ToString());
    }

    /// <summary>A request that fetches nothing: there is no network here, so it ends with an error.</summary>
    public sealed class WWW
    {
        public WWW(string url) { PlayerLoop.Log("WWW: " + url + " (not fetched)"); }
        public bool isDone => true;
        public string text => string.Empty;
        public string error => "offline";
    }

    public sealed class WaitForSeconds
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public static class Resources
    {
        /// <summary>One sprite per PNG file in Resources/path beside the program, named by the file.</summary>
        public static T[] LoadAll<T>(string path) where T : Object
        {
            string dir = Path.Combine(AppContext.BaseDirectory, "Resources", path);
            if (typeof(T) != typeof(Sprite) || !Directory.Exists(dir)) return new T[0];
            return Directory.GetFiles(dir, "*.png").OrderBy(f => f, StringComparer.Ordinal)
                .Select(f => (T)(Object)Sprite.FromPng(f)).ToArray();
        }
    }

    public sealed class Sprite : Object
    {
        public float pixelsPerUnit => 100f;
        public Rect textureRect { get; private set; }

        internal static Sprite FromPng(string file)
        {
            byte[] h = new byte[24];
            using (FileStream s = File.OpenRead(file)) s.ReadExactly(h, 0, 24);
            int Read(int at) => h[at] << 24 | h[at + 1] << 16 | h[at + 2] << 8 | h[at + 3];
            return new Sprite { name = Path.GetFileNameWithoutExtension(file), textureRect = new Rect(0, 0, Read(16), Read(20)) };
        }
    }

    public class SpriteRenderer : Component
    {
        public Sprite sprite;
        public Color color = new Color(1f, 1f, 1f, 1f);
    }

    public class Animator : Behaviour
    {
        public float speed = 1f;
        /// <summary>The state last played.</summary>
        internal string state;
        public void Play(string stateName, int layer = -1, float normalizedTime = float.NegativeInfinity) => state = stateName;
    }

    public sealed class AudioClip : Object
    {
        internal AudioClip(string name) { this.name = name; }
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float pitch = 1f;
        public float volume = 1f;
        public bool loop;
        public bool isPlaying { get; private set; }

        public void Play()
        {
            isPlaying = true;
            PlayerLoop.Log("Audio: " + name + " plays " + (clip == null ? "nothing" : clip.name) + (loop ? " (loop)" : ""));
        }

        public void Stop()
        {
            if (isPlaying) PlayerLoop.Log("Audio: " + name + " stops " + (clip == null ? "nothing" : clip.name));
            isPlaying = false;
        }
    }

    public class ParticleSystem : Component
    {
        public Color startColor;
    }

    public class Rigidbody2D : Component { }

    public class Camera : Behaviour
    {
        public Color backgroundColor;
        public float orthographicSize = 400f;

        /// <summary>The active camera tagged MainCamera.</summary>
        public static Camera main =>
            PlayerLoop.objects.Where(o => o.tag == "MainCamera" && o.activeInHierarchy)
                .Select(o => o.GetComponent<Camera>()).FirstOrDefault(c => c != null);

        /// <summary>Orthographic and centred: world = camera + (screen - centre) * (2 * size / height).</summary>
        public Vector3 ScreenToWorldPoint(Vector3 p)
        {
            float k = 2f * orthographicSize / Screen.height;
            Vector3 c = transform.position;
            return new Vector3(c.x + (p.x - Screen.width / 2f) * k, c.y + (p.y - Screen.height / 2f) * k, c.z + p.z);
        }

        internal Vector3 WorldToScreenPoint(Vector3 w)
        {
            float k = 2f * orthographicSize / Screen.height;
            Vector3 c = transform.position;
            return new Vector3((w.x - c.x) / k + Screen.width / 2f, (w.y - c.y) / k + Screen.height / 2f, w.z - c.z);
        }

        public Ray ScreenPointToRay(Vector3 p) => new Ray(ScreenToWorldPoint(new Vector3(p.x, p.y, 0f)), new Vector3(0f, 0f, 1f));
    }

    public struct Ray
    {
        public Vector3 origin, direction;
        public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction; }
    }

    public struct RaycastHit
    {
        public Collider collider;
    }

    public class Collider : Component { }

    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;
    }

    public class Collider2D : Behaviour { }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 offset;
        public Vector2 size = new Vector2(1f, 1f);
    }

    public static class Physics
    {
        /// <summary>Hits the nearest active box collider whose x-y extent holds the ray's origin (the ray runs along z).</summary>
        public static bool Raycast(Ray ray, out RaycastHit hitInfo)
        {
            hitInfo = new RaycastHit
            {
                collider = Colliders<BoxCollider>()
                    .Where(b => Holds(b.transform, b.center, b.size, ray.origin))
                    .OrderBy(b => b.transform.position.z).FirstOrDefault()
            };
            return hitInfo.collider != null;
        }

        internal static IEnumerable<T> Colliders<T>() where T : Component =>
            PlayerLoop.components.OfType<T>().Where(PlayerLoop.Runs);

        internal static bool Holds(Transform t, Vector3 offset, Vector3 size, Vector3 point)
        {
            Vector3 centre = t.position + offset, scale = t.lossyScale;
            return Math.Abs(point.x - centre.x) <= Math.Abs(size.x * scale.x) / 2f &&
                   Math.Abs(point.y - centre.y) <= Math.Abs(size.y * scale.y) / 2f;
        }
    }

    public static class Physics2D
    {
        /// <summary>The first active box collider holding the point.</summary>
        public static Collider2D OverlapPoint(Vector2 point) =>
            Physics.Colliders<BoxCollider2D>().FirstOrDefault(b => Physics.Holds(b.transform, b.offset, b.size, point));
    }
}
