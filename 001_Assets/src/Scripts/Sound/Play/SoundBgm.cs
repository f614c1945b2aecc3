/*
 * Plays one looping background track on an AudioSource that it adds to itself and keeps across
 * scene loads, with timed fade-in and fade-out. Play copies the clip and base volume from another
 * AudioSource. Update then scales the volume each frame by the remaining fade fraction. Stop only
 * starts a fade-out, and playback halts when that fraction reaches zero. Output volume is the
 * source's volume times the user volume set by SetVolume.
 */
using UnityEngine;

public class SoundBgm : MonoBehaviour
{
    AudioSource m_Audio = null;

    /// <summary>
    /// Remaining fade time in seconds, counting down to 0; m_fTotalTime holds the starting
    /// duration.
    /// </summary>
    float       m_fTime = 0.0f;
    float       m_fTotalTime = 0.0f;
    int         m_iFade = 0; // 0(なし)/1(FadeIn)/2(FadeOut)
    float       m_Volume;
    /// <summary>
    /// Volume copied from the AudioSource given to Play; it is multiplied by m_Volume to give the
    /// output level.
    /// </summary>
    float       m_orgVolume;

    //	--------------------------------
    public void Awake()
    {
        this.m_Audio = base.gameObject.AddComponent<AudioSource>();
        this.m_Audio.loop = true;							// デフォルト＆強制ループ
        this.m_orgVolume = 1.0f;
        this.m_Volume = 1.0f;
        this.m_Audio.volume = this.m_Volume;
        DontDestroyOnLoad( this );
    }

    //	--------------------------------
    public void Update()
    {
        if(this.m_iFade > 0) {
            // fRate falls from 1 to 0 as m_fTime counts down. A zero duration gives 0 at once,
            // which ends the fade on the first Update.
            float   fRate = (this.m_fTotalTime>0) ?
                            (this.m_fTime / this.m_fTotalTime) : 0;
            float   fVolume = this.m_Volume;
            // Fade-in uses 1 - fRate so the volume rises. With 2 s total and 0.5 s left, fRate is
            // 0.25 and the volume is 75% of the target.
            if(this.m_iFade==1) {
                fVolume *= (1.0f - fRate);
            }
            else {
                fVolume *= fRate;
            }

            this.m_Audio.volume = this.m_orgVolume * fVolume;
            this.m_fTime -= Time.deltaTime;
            if(this.m_fTime<0) {
                this.m_fTime = 0;
            }
            // fRate is computed before the countdown, so the fade ends one frame after m_fTime
            // reaches 0, once the volume has been set to its end value.
            if(fRate <= 0.0f) {
                if(this.m_iFade==2) {
                    this.m_Audio.Stop();
                }
                this.m_iFade = 0;
            }
        }
    }

    //	--------------------------------
    public void Play(AudioSource audioSrc, float fFadeInTime)
    {
        this.m_Audio.clip = audioSrc.clip;
        this.m_orgVolume  = audioSrc.volume;
        // During a fade, the first Update overrides this value, setting it to 0 for a fade-in.
        this.m_Audio.volume = this.m_orgVolume*this.m_Volume;
        if(this.m_Audio.isPlaying==false) {
            this.m_Audio.Play();
        }
        this.m_fTime = fFadeInTime;
        this.m_fTotalTime = this.m_fTime;
        this.m_iFade = 1;
    }
    public void Play()
    {
        this.m_Audio.volume = this.m_orgVolume*this.m_Volume;
        if(this.m_Audio.isPlaying==false) {
            this.m_Audio.Play();
        }
        // Clears any fade in progress, which also cancels a pending fade-out.
        this.m_fTime = 0;
        this.m_fTotalTime = 0;
        this.m_iFade = 0;
    }

    //	--------------------------------
    public void Stop(float fFadeOutTime)
    {
        // Playback continues until the fade-out in Update finishes; with a time of 0 it stops on
        // the next Update.
        this.m_fTime = fFadeOutTime;
        this.m_fTotalTime = this.m_fTime;
        this.m_iFade = 2;
    }
    public void Pause()
    {
        this.m_Audio.Pause();
    }

    //	--------------------------------
    public void SetVolume(float volume)
    {
        // During a fade, Update recomputes the volume from m_Volume every frame.
        this.m_Audio.volume = this.m_orgVolume * volume;
        this.m_Volume = volume;
    }
    public float GetVolume()
    {
        return this.m_Volume;
    }
}
