/*
 * Plays looping background music and one-shot sound effects through two AudioSources, and keeps a
 * global mute state that PlayerPrefs carries across launches. The first instance to wake becomes
 * the shared Singleton. Start applies the saved mute setting and starts bgMusicSFX, and MuteSound
 * flips that setting and saves it. Each named Play method hands one inspector-assigned clip to
 * either the music source or the effects source.
 */
using UnityEngine;

public class SFXManager : MonoBehaviour
{
    /// <summary>
    /// Set by the first instance's Awake; other scripts reach the manager through Singleton.
    /// </summary>
    private static SFXManager _singleton;
    private bool muted;

    [SerializeField] private AudioSource sfxAudioSource;
    [SerializeField] private AudioSource bgMusicAudioSource;
    [Space(10)]
    [SerializeField] private AudioClip bgMusicSFX;
    [SerializeField] private AudioClip loginSFX;
    [SerializeField] private AudioClip buttonClickSFX;
    [SerializeField] private AudioClip drawCardSFX;
    [SerializeField] private AudioClip loseSFX;
    [SerializeField] private AudioClip winSFX;
    [SerializeField] private AudioClip diceSFX;
    [SerializeField] private AudioClip caveBGSFX;
    [SerializeField] private AudioClip templeBGSFX;
    [SerializeField] private AudioClip dungeonBGSFX;
    [SerializeField] private AudioClip cryptBGSFX;
    [Space(10)]
    [SerializeField] private AudioClip basicAttackSFX;
    [SerializeField] private AudioClip miniAttackSFX;
    [SerializeField] private AudioClip bossAttackSFX;
    [SerializeField] private AudioClip monsterDiedSFX;

    public static SFXManager Singleton
    {
        get => _singleton;
        private set
        {
            // The first assignment wins; later instances are rejected and the held instance is
            // never replaced.
            if (_singleton == null)
                _singleton = value;
            else if (_singleton != value)
            {
                // Only the duplicate SFXManager component is destroyed; its GameObject stays in
                // the scene.
                Destroy(value);
            }
        }
    }

    void Awake()
    {
        Singleton = this;
    }

    private void Start()
    {

        // A missing key reads as 0, so a first launch starts unmuted; any nonzero value mutes.
        if (PlayerPrefs.GetInt("Mute", 0) == 0)
        {
            //unmuted
            muted = false;
            // AudioListener.volume is global, so this setting affects both sources and all other
            // audio.
            AudioListener.volume = 1;
        }
        else
        {
            //muted
            muted = true;
            AudioListener.volume = 0;
        }

        PlayBackgroundMusic(bgMusicSFX);
    }

    public void MuteSound()
    {
        if (muted == true)
        {
            muted = false;
            AudioListener.volume = 1;
        }
        else
        {
            muted = true;
            AudioListener.volume = 0;
        }

        int muteValue;

        // update player prefs

        if (muted == false)
        {
            muteValue = 0;
        }
        else
        {
            muteValue = 1;
        }

        // Saving 1 for muted and 0 for unmuted matches what Start reads, so the choice is restored
        // on the next launch.
        PlayerPrefs.SetInt("Mute", muteValue);

    }

    //MUSICS
    public void PlayBackgroundMusic(AudioClip clip)
    {
        // Setting the clip and calling Play restarts the music from the beginning, even when the
        // same clip was already playing.
        bgMusicAudioSource.clip = clip;
        bgMusicAudioSource.loop = true;
        bgMusicAudioSource.Play();
    }

    //FOR MENU.SCENE
    public void PlayMenuBGMusic()
    {
        PlayBackgroundMusic(bgMusicSFX);
    }

    //FOR 1ST LEVEL
    public void PlayCaveBGMusic()
    {
        PlayBackgroundMusic(caveBGSFX);
    }

    //FOR 2ND LEVEL
    public void PlayTempleBGMusic()
    {
        PlayBackgroundMusic(templeBGSFX);
    }

    //FOR 3RD LEVEL
    public void PlayDungeonBGMusic()
    {
        PlayBackgroundMusic(dungeonBGSFX);
    }

    //FOR 4TH LEVEL
    public void PlayCryptBGMusic()
    {
        PlayBackgroundMusic(cryptBGSFX);
    }

    //SFX
    public void PlaySFX(AudioClip clip)
    {
        // PlayOneShot layers the clip over whatever this source is already playing instead of
        // replacing it, so effects can overlap.
        sfxAudioSource.PlayOneShot(clip);
    }

    public void PlayLogInSFX()
    {
        sfxAudioSource.PlayOneShot(loginSFX);
    }

    public void PlayButtonClickSFX()
    {
        sfxAudioSource.PlayOneShot(buttonClickSFX);
    }

    public void DrawCardButtonClickSFX()
    {
        sfxAudioSource.PlayOneShot(drawCardSFX);
    }

    public void LoseSFX()
    {
        sfxAudioSource.PlayOneShot(loseSFX);
    }

    public void WinSFX()
    {
        sfxAudioSource.PlayOneShot(winSFX);
    }

    public void PlayDiceSFX()
    {
        sfxAudioSource.PlayOneShot(diceSFX);
    }

    public void PlayBasicSFX()
    {
        sfxAudioSource.PlayOneShot(basicAttackSFX);
    }

    public void PlayMiniSFX()
    {
        sfxAudioSource.PlayOneShot(miniAttackSFX);
    }

    public void PlayBossSFX()
    {
        sfxAudioSource.PlayOneShot(bossAttackSFX);
    }

    public void PlayMonsterDeadSFX()
    {
        sfxAudioSource.PlayOneShot(monsterDiedSFX);
    }
}
