/*
 * Persistent singleton that plays sound through a single AudioSource. PlayOneShot layers effects
 * on that source, while SetBGM loads a looping clip that Pause, Resume and Stop control.
 */
using UnityEngine;

namespace MS.Manager
{
    [HelpURL("")]
    public class SoundManager : Singleton<SoundManager>
    {
        private AudioSource _audioSource;

        /// <summary>
        /// The AudioSource is found or added on first use, so callers never attach one themselves.
        /// Because Unity's null check is true for destroyed components, the property also recovers
        /// after the cached one is destroyed.
        /// </summary>
        private AudioSource AudioSource
        {
            get
            {
                if (_audioSource == null)
                    _audioSource = GetComponent<AudioSource>();

                if (_audioSource == null)
                    _audioSource = gameObject.AddComponent<AudioSource>();

                return _audioSource;
            }
            set => _audioSource = value;
        }

        protected override void Awake()
        {
            base.Awake();
            DontDestroyOnLoad(gameObject);
        }

        public void PlayOneShot(AudioClip clip, float volume)
        {
            AudioSource.PlayOneShot(clip, volume);
        }

        public void SetBGM(AudioClip bgm, float volume)
        {
            AudioSource.clip = bgm;
            AudioSource.loop = true;
            AudioSource.Play();
        }

        public void PauseAudio()
        {
            AudioSource.Pause();
        }

        public void ResumeAudio()
        {
            AudioSource.Play();
        }

        public void StopAudio()
        {
            AudioSource.Stop();
        }
    }
}
