// Stand-in for UnityEngine.Application: paths, OpenURL as a browser that follows redirects, Quit.
using System;
using System.IO;
using System.Net.Http;

namespace UnityEngine
{
    public static class Application
    {
        public static string dataPath => Engine.DataPath ?? Path.GetFullPath("src");
        public static string persistentDataPath => Environment.GetEnvironmentVariable("GAME_DATA_DIR")
            ?? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".local", "share", "card-dungeon");
        public static bool isPlaying => true;

        public static void OpenURL(string url)
        {
            Debug.Log("OpenURL " + url);
            // Unity opens the system browser; here the address is only fetched and its status
            // logged.
            if (url.StartsWith("http://") || url.StartsWith("https://"))
                Engine.TrackRequest(new HttpClient().GetAsync(url).ContinueWith(t => Debug.Log($"OpenURL {url} -> {(t.IsFaulted ? t.Exception.InnerException.Message : ((int)t.Result.StatusCode).ToString())}")));
        }

        public static void Quit() => Engine.QuitRequested = true;
    }
}
