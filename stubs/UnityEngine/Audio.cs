// Stand-in for Unity's audio: nothing is heard; each clip played is logged.
namespace UnityEngine
{
    public class AudioClip : Object { }

    public static class AudioListener
    {
        public static float volume { get; set; } = 1f;
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip { get; set; }
        public bool loop { get; set; }
        public bool isPlaying { get; private set; }

        void Log(AudioClip played, string how)
            => Debug.Log($"[audio] {name} {how} {played?.name}{(AudioListener.volume == 0 ? " (muted)" : "")}");
        public void PlayOneShot(AudioClip clip) => Log(clip, "plays once");
        public void PlayOneShot(AudioClip clip, float volumeScale) => Log(clip, "plays once");
        /// <summary>
        /// Here isPlaying stays true until Pause or Stop, while Unity clears it once a non-looping
        /// clip ends.
        /// </summary>
        public void Play() { isPlaying = true; Log(clip, loop ? "plays looping" : "plays"); }
        public void Pause() => isPlaying = false;
        public void Stop() => isPlaying = false;
    }
}
