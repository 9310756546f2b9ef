// Stand-in for Unity's Application, SceneManager, Screen, Display, Cursor, PlayerPrefs,
// QualitySettings, RenderSettings, Debug and Gizmos (engine stand-in, not Unity's code): what a
// person would see changes is written to Engine.Out as one line.
namespace UnityEngine
{
    /// <summary>
    /// Scene loads and quitting are only recorded in Engine fields. Screen size and fog are static
    /// fields that the Reset methods restore to their startup values. Other calls become one line
    /// on Engine.Out or nothing.
    /// </summary>
    public static class Application
    {
        /// <summary>Takes effect at the end of the frame (Engine.LoadScene).</summary>
        public static void LoadLevel(int index) => Engine.pendingLoad = index;

        public static void Quit()
        {
            Engine.Out.WriteLine("quit");
            Engine.QuitRequested = true;
        }
    }

    public struct Resolution
    {
        public int width, height, refreshRate;
        public override string ToString() => width + " x " + height + " @ " + refreshRate + "Hz";
    }

    public static class Screen
    {
        public static int width { get; private set; } = 1280;
        public static int height { get; private set; } = 720;

        public static Resolution[] resolutions => new[]
        {
            new Resolution { width = 800, height = 600, refreshRate = 60 },
            new Resolution { width = 1024, height = 768, refreshRate = 60 },
            new Resolution { width = 1280, height = 720, refreshRate = 60 },
            new Resolution { width = 1920, height = 1080, refreshRate = 60 },
        };

        public static void SetResolution(int w, int h, bool fullscreen)
        {
            // The size changes at once here; Unity applies a new resolution only after the current
            // frame.
            width = w;
            height = h;
            Engine.Out.WriteLine("resolution: " + w + "x" + h + " fullscreen=" + (fullscreen ? "true" : "false"));
        }

        internal static void Reset() { width = 1280; height = 720; }
    }

    public class Display
    {
        readonly int index;
        Display(int index) { this.index = index; }

        public static Display[] displays { get; } = { new Display(0), new Display(1) };

        public void Activate() => Engine.Out.WriteLine("display: " + index + " activated");
    }

    public enum CursorMode { Auto, ForceSoftware }

    public static class Cursor
    {
        public static void SetCursor(Texture2D texture, Vector2 hotspot, CursorMode cursorMode) =>
            Engine.Out.WriteLine("cursor: " + (texture is null ? "default" : texture.name));
    }

    /// <summary>Nothing is stored.</summary>
    public static class PlayerPrefs
    {
        public static void SetInt(string key, int value) { }
    }

    public static class QualitySettings
    {
        public static void SetQualityLevel(int index, bool applyExpensiveChanges)
        {
            Engine.Out.WriteLine("quality: " + index);
        }
    }

    public static class RenderSettings
    {
        public static bool fog;
        public static Color fogColor = Color.gray;
        public static float fogStartDistance;
        public static float fogEndDistance = 300f;

        internal static void Reset()
        {
            fog = false;
            fogColor = Color.gray;
            fogStartDistance = 0f;
            fogEndDistance = 300f;
        }
    }

    public static class Debug
    {
        public static void Log(object message) => 
            Engine.Out.WriteLine("log: " + (message == null ? "Null" : System.Convert.ToString(message, System.Globalization.CultureInfo.InvariantCulture)));
    }

    /// <summary>Nothing is drawn.</summary>
    public static class Gizmos
    {
        public static Color color = Color.white;
        public static void DrawWireSphere(Vector3 center, float radius) { }
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager { }
}
