// Stand-in for the Unity engine (UnityEngine): time, layers, saved prefs, audio, meshes and
// renderers, each keeping the state the scripts set and read. Nothing is drawn or heard.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public static class Time
    {
        public static float deltaTime;
        public static float fixedDeltaTime = 0.02f;
        public static float time;
        public static float timeScale = 1;
    }

    public static class Debug
    {
        public static void DrawRay(Vector3 start, Vector3 dir) { }
    }

    public struct LayerMask
    {
        public int value;
        public static implicit operator LayerMask(int value) => new LayerMask { value = value };

        /// <summary>The project's layer names, one a line, the line number being the layer.</summary>
        static readonly string[] names = File.ReadAllLines(Path.Combine(AppContext.BaseDirectory, "Layers.txt"));

        public static int NameToLayer(string layerName) => layerName == "" ? -1 : Array.IndexOf(names, layerName);
        public static int GetMask(params string[] layerNames) => layerNames.Sum(n => 1 << NameToLayer(n));
    }

    /// <summary>Kept in memory for the run.</summary>
    public static class PlayerPrefs
    {
        static readonly Dictionary<string, int> ints = new Dictionary<string, int>();
        public static int GetInt(string key) => ints.TryGetValue(key, out int v) ? v : 0;
        public static void SetInt(string key, int value) => ints[key] = value;
        public static void DeleteAll() => ints.Clear();
    }

    public class AudioSource : Behaviour
    {
        public bool mute;
        public bool isPlaying { get; private set; }
        public void Play() => isPlaying = true;
        public void Stop() => isPlaying = false;
    }

    public class Mesh : Object
    {
        public Vector3[] vertices { get; set; } = new Vector3[0];
        public int[] triangles { get; set; } = new int[0];
        public Vector3[] normals { get; set; } = new Vector3[0];
        public Vector2[] uv { get; set; } = new Vector2[0];
    }

    public class MeshFilter : Component
    {
        Mesh meshValue;
        /// <summary>This filter's own mesh, made on first use.</summary>
        public Mesh mesh => meshValue ??= new Mesh();
    }

    public class Material : Object
    {
        public Color color = Color.white;
    }

    public class Renderer : Component
    {
        Material materialValue;
        public int sortingOrder;
        /// <summary>This renderer's own material, made on first use.</summary>
        public Material material => materialValue ??= new Material();
    }

    public class MeshRenderer : Renderer { }
}

namespace UnityEngine.UI
{
    public class Button : Behaviour { }

    public class Image : Behaviour
    {
        public Color color = Color.white;
    }

    public class Text : Behaviour
    {
        public string text = "";
    }
}
