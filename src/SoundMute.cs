/*
 * Forwards a mute toggle to the shared SFXManager for UI events.
 */
using UnityEngine;

public class SoundMute : MonoBehaviour
{
    public void MuteSound()
    {
        SFXManager.Singleton.MuteSound();
    }
}
