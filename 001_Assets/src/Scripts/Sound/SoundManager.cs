/*
 * Plays BGM, one-shot sound effects and voices, and reference-counted looping sound effects, all
 * from prefabs that SystemManager's IO has loaded. One-shots are instances of the loaded prefab,
 * with their AudioSource volume scaled by the SE volume. Looping effects live in m_LoopSeList and
 * survive only while they are asked for again each frame. Update zeroes every reference count,
 * callers of PlayLoopSE raise it again, and LateUpdate stops, destroys and drops any entry still
 * at zero. BGM is handed to a SoundBgm component on a GameObject made in the constructor.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class SoundManager
{
    /// <summary>
    /// One entry per playing loop; it is a struct, so an entry read from m_LoopSeList is a copy
    /// that must be written back to change the list.
    /// </summary>
    public struct           SLoopSE
    {
        public AudioSource      audio;                          //! 使用しているAudioSource
        public uint             uiId;                           //! ID
        public ESEId            seId;                           //! SE識別子
        public int              refcnt;                         //! 参照カウント
    };
    
    private SoundBgm                            m_BGM = null;
    private float                               m_SEVol = 1.0f;
    /// <summary>
    /// Static, so loop ids are counted across all SoundManager instances; PlayLoopSE returns 0 when
    /// it cannot start a loop.
    /// </summary>
    private static uint                         s_m_uiId = 0;
    private List<SLoopSE>                       m_LoopSeList;

    //	----------------------------------------------------------------
    public SoundManager()
    {
        m_LoopSeList = new List<SLoopSE>();
        this.createBGM();
    }

    //	----------------------------------------------------------------
    public void PlayBGM(EBGMId bgmId)
    {
        PlayBGM( bgmId, 0 );
    }
    public void PlayBGM(EBGMId bgmId, float fTime)
    {
        GameObject bgmObject = this.getBGMResource(bgmId);
        // Returns without playing if the BGM prefab is not loaded or has no AudioSource; LoadBGM
        // has to load it first.
        if(bgmObject==null || bgmObject.audio==null) {
            return;
        }
        this.m_BGM.Play( bgmObject.audio, fTime );
		System.GC.Collect();
    }
    public void PlayBGM()
    {
        this.m_BGM.Play();
    }
    public void StopBGM()
    {
        this.StopBGM( 0 );
    }
    public void StopBGM(float fTime)
    {
        this.m_BGM.Stop( fTime );
    }
    public void PauseBGM()
    {
        this.m_BGM.Pause();
    }

    //	----------------------------------------------------------------
    public AudioSource PlaySE( ESEId seId )
    {
        return PlaySE(seId, Vector3.zero);
    }
    
    /// <summary>
    /// Plaies the se.
    /// </summary>
    /// <returns>
    /// 返却されるAudioSourceは、ソフトリセットで解放される
    /// </returns>
    /// <param name='seId'>
    /// Se identifier.
    /// </param>
    /// <param name='vPos'>
    /// V position.
    /// </param>
    public AudioSource PlaySE( ESEId seId, Vector3 vPos )
    {
        GameObject seObject = this.getSEResource(seId);
        if (seObject == null) {
            return null;
        }
        GameObject playobj = UnityEngine.Object.Instantiate(seObject) as GameObject;
        if ( playobj == null ) {
            return null;
        }
        // Names are 1-based: seId 0 gives "SE_1".
        playobj.name = "SE_" + (((int)seId) + 1);
        playobj.transform.position = vPos;
        playobj.AddComponent<SoundSe>();
        AudioSource seSource = playobj.gameObject.GetComponent<AudioSource>();
        if (seSource == null) {
            return null;
        }
        seSource.rolloffMode = AudioRolloffMode.Linear;
        // Volume is scaled once, here: a prefab volume of 0.8 with SE volume 0.5 plays at 0.4, and
        // later SetSEVolume calls do not change a sound already playing.
        seSource.volume = seSource.volume * this.m_SEVol;
        seSource.Play();
		
		return seSource;
    }		
	
    public AudioSource PlayVoice( EVoiceId voId )
	{
		return	PlayVoice( voId, Vector3.zero, 1.0f );
	}
	public AudioSource PlayVoice( EVoiceId voId, float pitch )
    {
        return PlayVoice(voId, Vector3.zero, pitch);
    }
    
    public AudioSource PlayVoice( EVoiceId voId, Vector3 vPos, float pitch )
    {
        GameObject seObject = this.getVoiceResource(voId);
        if (seObject == null) {
            return null;
        }
        GameObject playobj = UnityEngine.Object.Instantiate(seObject) as GameObject;
        if ( playobj == null ) {
            return null;
        }
        playobj.name = "VOICE_" + (((int)voId) + 1);
        playobj.transform.position = vPos;
        playobj.AddComponent<SoundSe>();
        AudioSource seSource = playobj.gameObject.GetComponent<AudioSource>();
        if (seSource == null) {
            return null;
        }
        // Same steps as PlaySE, plus the given pitch.
        seSource.rolloffMode = AudioRolloffMode.Linear;
        seSource.volume = seSource.volume * this.m_SEVol;
		seSource.pitch = pitch;
        seSource.Play();
		
		return seSource;
    }		

    private SLoopSE FindLoopSe(List<SLoopSE> loopSeList, ESEId seId)
    {
        // List.Find returns default(SLoopSE), with null audio and zero ids, when no entry matches.
        return loopSeList.Find(delegate(SLoopSE data)
        {
            return (data.seId == seId);
        });
    }

    private bool DeleteLoopSe(SLoopSE data)
    {
        // Predicate for RemoveAll in LateUpdate, so entries not asked for again since Update are
        // removed.
        if(data.refcnt == 0) {
            return true;
        }
        return false;
    }

    public uint PlayLoopSE(ESEId seId, out AudioSource audio)
    {
        audio = null;
        SLoopSE   dat;
        
        if(0 < m_LoopSeList.Count) {
            for( int i = 0; i < m_LoopSeList.Count; i++ )
            {
                dat = m_LoopSeList[ i ];
                // Reuses a playing loop with the same seId: its count is raised and the same id
                // and AudioSource are returned, so several callers in one frame share one sound.
                if ( seId == dat.seId && null != dat.audio && 0 < dat.uiId )
                {
                    audio = dat.audio;
                    dat.refcnt++;
                    // Writes the copy back; without this the increment would be lost and
                    // LateUpdate would stop the loop.
                    m_LoopSeList[ i ] = dat;
                    return dat.uiId;
                }
            }
        }
        
        dat = new SLoopSE();
        GameObject gobj = getSEResource(seId);
        if (gobj == null) {
            return 0;
        }
        GameObject se = UnityEngine.Object.Instantiate( gobj ) as GameObject;

        dat.audio = se.gameObject.GetComponent<AudioSource>();
        if (dat.audio == null) {
            // The instance is destroyed when it has no AudioSource, so no silent object is left
            // behind.
            UnityEngine.Object.Destroy(se);
            return 0;
        }
        dat.audio.loop  = true;
        dat.audio.volume = dat.audio.volume * m_SEVol;
        dat.audio.Play();
        
        // Ids are handed out by pre-incrementing the static counter, so the first loop gets 1.
        dat.uiId = ++s_m_uiId;	// wrap around.
        dat.seId = seId;
        dat.refcnt = 1;

        // 追加
        m_LoopSeList.Add(dat);

        audio = dat.audio;

        // If the increment wrapped the counter from uint.MaxValue to 0, it is moved to 1 so the
        // next call gets a nonzero id.
        if(s_m_uiId==0) {
            s_m_uiId++;                     // 0は無効なID
        }

        return dat.uiId;

    }

    public uint PlayLoopSE(ESEId seId)
    {
        AudioSource audio;
        return PlayLoopSE(seId, out audio);
    }

    // リスト内の未参照フラグを落とす
    public void Update()
    {
        // Must run before this frame's PlayLoopSE calls; any loop not asked for again before
        // LateUpdate is then stopped.
        for( int i = 0; i < m_LoopSeList.Count; i++ )
        {
            SLoopSE    dat  = m_LoopSeList[ i ];
            dat.refcnt = 0;
            m_LoopSeList[ i ] = dat;
        }
    }

    // フラグが落ちたものを消す
    public void LateUpdate()
    {
		foreach( SLoopSE dat in m_LoopSeList )
		{
            // Stops and destroys the instance of each loop not asked for this frame, before
            // RemoveAll drops its entry from the list.
            if(dat.refcnt==0 && null!=dat.audio) {
                dat.audio.Stop();
                UnityEngine.Object.Destroy(dat.audio.gameObject);
            }
        }
        m_LoopSeList.RemoveAll(this.DeleteLoopSe);
    }

    //	----------------------------------------------------------------
    public void LoadSystemSE()
    {
        SystemManager.GetIO().RequestLoad( EResource.SE, 0, true );	// 「やめる　しない」
        SystemManager.GetIO().RequestLoad( EResource.SE, 1, true );	// 「ゆるす　ゆるさない」
    }

    public void LoadBGM(EBGMId bgmId)
    {
        // Only issues the load; PlayBGM finds nothing until the IO holds the object.
        SystemManager.GetIO().ResourceLoad(EResource.BGM, (uint)bgmId);
    }

    public void LoadSE(ESEId seId)
    {
        SystemManager.GetIO().ResourceLoad(EResource.SE, (uint)seId);
    }

    public void LoadVoice( EVoiceId voId )
    {
        SystemManager.GetIO().ResourceLoad( EResource.VOICE, ( uint ) voId );
    }
    
    public void SetBGMVolume(float bgmVolume)
    {
        this.m_BGM.SetVolume( bgmVolume );
    }
    public float GetBGMVolume()
    {
        return this.m_BGM.GetVolume();
    }

    public void SetSEVolume( float seVolume )
    {
        // Affects only effects, voices and loops started afterwards, since the volume is
        // multiplied in when each one starts.
        this.m_SEVol = seVolume;
    }
    public float GetSEVolume()
    {
        return this.m_SEVol;
    }
    

    //	----------------------------------------------------------------
    private void createBGM()
    {
        GameObject  bgmobject = new GameObject( "BGM" );
        this.m_BGM = bgmobject.AddComponent<SoundBgm>();
    }
    private GameObject getBGMResource(EBGMId bgmId)
    {
        return SystemManager.GetIO().GetObj(EResource.BGM, (uint)bgmId) as GameObject;
    }

    public GameObject getSEResource(ESEId seId)
    {
        return SystemManager.GetIO().GetObj(EResource.SE, (uint)seId) as GameObject;
    }

    private GameObject getVoiceResource( EVoiceId voId )
    {
        return SystemManager.GetIO().GetObj(EResource.VOICE, (uint)voId) as GameObject;
    }
    
}
