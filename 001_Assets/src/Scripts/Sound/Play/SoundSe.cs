/*
 * Destroys its own game object once the attached audio stops playing.
 */
using UnityEngine;

public class SoundSe : MonoBehaviour 
{
	public void Update()
	{
		if ( !this.gameObject.audio.isPlaying )
	    {
	       Destroy ( this.gameObject );
	    }
	}
}
