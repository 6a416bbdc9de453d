// Stand-in for UnityEngine.Application and Screen (a phone-like player; scene loading goes to Engine).
using System;
using System.IO;

namespace UnityEngine
{
    /// <summary>
    /// Always Android here, whatever machine runs it, unlike Unity, which reports the platform the
    /// player actually runs on.
    /// </summary>
    public enum RuntimePlatform { Android, IPhonePlayer, WindowsEditor, WindowsPlayer, OSXEditor, OSXPlayer, LinuxPlayer }
    public enum SystemLanguage { English, Russian, Italian, French, German, Japanese, Arabic, Chinese, Ukrainian, Spanish, Unknown }
    public enum ScreenOrientation { Portrait, PortraitUpsideDown, LandscapeLeft, LandscapeRight, AutoRotation }

    public static class Application
    {
        static string dataPath_;
        public static string persistentDataPath
        {
            get
            {
                dataPath_ ??= Environment.GetEnvironmentVariable("PERSISTENT_DATA_PATH") is string s && s != ""
                    ? s : Path.Combine(Directory.GetCurrentDirectory(), "save");
                Directory.CreateDirectory(dataPath_);
                return dataPath_;
            }
            set => dataPath_ = value;
        }
        public static string dataPath => Directory.GetCurrentDirectory();
        public static RuntimePlatform platform => RuntimePlatform.Android;
        public static bool isEditor => false;
        public static SystemLanguage systemLanguage { get; set; } = SystemLanguage.English;
        public static int targetFrameRate { get; set; } = -1;

        // Scene loads take effect at the start of the next Engine.Frame().
        public static void LoadLevel(string name) => Engine.RequestLoad(name, false);
        public static void LoadLevelAdditive(string name) => Engine.RequestLoad(name, true);
        public static bool UnloadLevel(string name) => Engine.Unload(name);
        public static bool CanStreamedLevelBeLoaded(string name) => Engine.CanLoad(name);

        public static void OpenURL(string url) => Engine.Report("OpenURL: " + url);
        /// <summary>
        /// Only reports and sets Engine.QuitRequested; the process goes on running, unlike Unity's
        /// player, which quits.
        /// </summary>
        public static void Quit() { Engine.Report("Application.Quit"); Engine.QuitRequested = true; }
    }

    public struct Resolution
    {
        public int width, height;
    }

    public static class Screen
    {
        // The device's screen shape; held in an orientation that the autorotate flags don't allow,
        // the game keeps an allowed one: the screen stays turned.
        static int device_width = 1080, device_height = 1920;
        static bool turned => device_width > device_height ? !autorotateToLandscapeLeft && !autorotateToLandscapeRight
            : device_width < device_height && !autorotateToPortrait && !autorotateToPortraitUpsideDown;
        public static int width { get => turned ? device_height : device_width; set => device_width = value; }
        public static int height { get => turned ? device_width : device_height; set => device_height = value; }
        // While auto-rotating, the device's screen shape tells the orientation, as on a phone.
        static ScreenOrientation requested = ScreenOrientation.AutoRotation;
        public static ScreenOrientation orientation
        {
            get => requested != ScreenOrientation.AutoRotation ? requested
                : width > height ? ScreenOrientation.LandscapeLeft : ScreenOrientation.Portrait;
            set => requested = value;
        }
        public static bool autorotateToPortrait { get; set; } = true;
        public static bool autorotateToPortraitUpsideDown { get; set; } = true;
        public static bool autorotateToLandscapeLeft { get; set; } = true;
        public static bool autorotateToLandscapeRight { get; set; } = true;
        public static Resolution currentResolution => new Resolution { width = width, height = height };
        /// <summary>
        /// An empty body: width and height stay as they were, unlike Unity, where this call changes
        /// the screen resolution.
        /// </summary>
        public static void SetResolution(int width, int height, bool fullscreen) { }
    }
}
