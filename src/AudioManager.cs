/*
 * Plays named clips loaded from Resources through one lazily found or created AudioManager, which
 * adds AudioSource components to its own GameObject and keeps them pooled by clip name. Every
 * one-shot PlaySound variant first checks the saved sound setting, then asks GetSoundDelay how
 * close the last play of that name was. It drops the request when that delay exceeds
 * _MaxSoundDelay. Otherwise it takes an idle or new source from GetSourceFromPool, applies pitch
 * or volume, plays it and records the time in _AudioTimes. Looping sounds bypass both the pool and
 * this throttle.
 */
using System.Collections;
using UnityEngine;
using System.Collections.Generic;

public class AudioManager : MonoBehaviour
{
	private static AudioManager ms_Instance;
	public string AudioPath 				= "Sounds/";
	/// <summary>
	/// Maps a clip name to every AudioSource created for it; a list only grows, and its sources
	/// stay attached to this GameObject.
	/// </summary>
	private Dictionary<string, List<AudioSource>> _AudioPool = new Dictionary<string, List<AudioSource>>();
	/// <summary>
	/// Per clip name, the level-load time plus delay of the last accepted play, used to throttle
	/// repeats.
	/// </summary>
	private Dictionary<string, float> _AudioTimes = new Dictionary<string, float>();
	private float _MaxSoundDelay = .02f;

	public static AudioManager Instance
	{
		get
		{
			// If none exists, searches the scene first, then creates a GameObject carrying the
			// component.
			if( ms_Instance == null )
			{
				ms_Instance = FindObjectOfType( typeof( AudioManager ) ) as AudioManager;
				if( ms_Instance == null )
				{
					GameObject soundManagerObject	= new GameObject();
					soundManagerObject.AddComponent( "AudioManager" );
					soundManagerObject.name 		= "Audio Manager";
					// Looked up again after AddComponent so the cached field refers to the scene
					// instance.
					ms_Instance 					= FindObjectOfType( typeof( AudioManager ) ) as AudioManager;
				}
			}
			return ms_Instance;
		}
	}

	/// <summary>
	/// Sets the folder prefix every Resources.Load here prepends to a clip name, e.g. "Sounds/" +
	/// "click" loads "Sounds/click".
	/// </summary>
	public void Init( string pAudioPath )
	{
		AudioPath 		= pAudioPath;

		Resources.LoadAll( AudioPath );
	}

	/// <summary>
	/// pCount is read in parallel with pPreloaded, so pCount[i] sources are made for pPreloaded[i].
	/// Dictionary.Add throws if a name is listed twice or is already pooled.
	/// </summary>
	private void LoadAudioPool( string[] pPreloaded, int[] pCount )
	{
		for( int i = 0; i < pPreloaded.Length; i++ )
		{
			string audioName		= pPreloaded[i];
			List<AudioSource> list	= new List<AudioSource>();
			for( int j = 0; j < pCount[i]; j++ )
			{
				AudioSource newSource	= gameObject.AddComponent<AudioSource>();
				newSource.clip 			= Resources.Load( AudioPath + audioName ) as AudioClip;

				if( newSource.clip != null )
				{
					list.Add( newSource );
				}
			}

			// A name whose clip failed to load gets no pool entry, so GetSourceFromPool will try
			// again later.
			if( list.Count > 0 )
			{
				_AudioPool.Add( audioName, list );
			}
		}
	}

	private AudioSource GetSourceFromPool( string pName )
	{
		AudioSource source	= null;
		if( _AudioPool.ContainsKey( pName ) )
		{
			List<AudioSource> sources	= _AudioPool[pName];
			int count					= sources.Count;
			bool found					= false;
			// Returns the first source that isn't playing, reset to pitch and volume 1 so settings
			// from an earlier PlaySound overload don't carry over.
			for( int i = 0; i < count && !found; i++ )
			{
				if( !sources[i].isPlaying )
				{
					found	= true;
					sources[i].pitch	= 1;
					sources[i].volume	= 1;
					return sources[i];  		
				} 
			}
			// Every pooled source is busy, so the pool for this name grows by one new source.
			if( !found )
			{
				source			= gameObject.AddComponent<AudioSource>();
				source.clip		= Resources.Load( AudioPath + pName ) as AudioClip;
				_AudioPool[pName].Add( source );
			}
		} 
		else
		{
			source				= gameObject.AddComponent<AudioSource>();
			source.clip			= Resources.Load( AudioPath + pName ) as AudioClip;
			_AudioPool.Add( pName, new List<AudioSource>() { source } );
		}
		
		return source;
	}

	/* PlaySoundLoop( pName )
	 * 
	 *	pName	name of clip to play
	 * 
	 *	avoids pooling system to prevent clip ending
	 * 
	 *	allows looping of clips
	 */
	public AudioSource PlaySoundLoop( string pName )
	{
		// The source is never put in _AudioPool, so GetSourceFromPool cannot hand it out and cut
		// the loop short. The caller keeps the returned source to stop it.
		AudioSource source	= gameObject.AddComponent<AudioSource>();
		source.clip			= Resources.Load( AudioPath + pName ) as AudioClip;
		if( source.clip == null )
		{
			return null;
		}
		source.loop			= true;
		source.Play();
		return source;
	}

	public void PlaySoundWithDelay( string pName, float pSeconds )
	{
		// The setting is checked here when scheduling and again in PlaySound when the coroutine
		// fires.
		if( !SaveDataHandler.Data.SoundOn )
		{
			return;
		}
		StartCoroutine( this.DelayedPlaySound( pName, pSeconds ) );
			
	}

	private IEnumerator DelayedPlaySound( string pName, float pSeconds )
	{
		yield return new WaitForSeconds( pSeconds );
		PlaySound( pName );
	}

	public void PlaySound( string pName )
	{
		if( !SaveDataHandler.Data.SoundOn )
		{
			return;
		}
		float delay	= GetSoundDelay( pName );
		
		// GetSoundDelay returns either 0 or a multiple of 0.08, so any nonzero delay exceeds 0.02
		// and the request is dropped.
		if( delay > this._MaxSoundDelay )
		{
			return;
		}

		if( this._AudioTimes.ContainsKey( pName ) )
		{
			// Plays only when the current time plus delay is past the recorded time for this name.
			if( Time.time + delay > this._AudioTimes[pName] )
			{
				this.GetSourceFromPool( pName ).PlayDelayed( delay );
				this._AudioTimes[pName]	= Time.timeSinceLevelLoad + delay;
			}
		}
		else
		{
			this.GetSourceFromPool( pName ).PlayDelayed( delay );
			this._AudioTimes.Add( pName, Time.timeSinceLevelLoad + delay );
		}
	}

	/// <summary>
	/// Counts 0.02 s steps from now until the time passes the last recorded play plus 0.02.
	/// Example: a play recorded 0.01 s ago gives one step, so 0.08 is returned. One recorded 0.05 s
	/// ago gives zero steps, so 0 is returned. A name never played returns 0.
	/// </summary>
	private float GetSoundDelay( string pName )
	{
		int steps	= 0;
		if( this._AudioTimes.ContainsKey( pName ) )
		{
			float time	= Time.timeSinceLevelLoad;
			const float wait	= .02f;
			
			while( time < this._AudioTimes[pName] + wait )
			{
				time	+= wait;
				steps++;
			}
		}
		else
		{
			return 0;
		}
		return ( steps * .08f );
	}

	public void PlaySound( string pName, float pPitch )
	{
		if( !SaveDataHandler.Data.SoundOn )
		{
			return;
		}
		float delay	= GetSoundDelay( pName );
		
		if( delay > this._MaxSoundDelay )
		{
			return;
		}

		if( this._AudioTimes.ContainsKey( pName ) )
		{
			if( Time.time + delay > this._AudioTimes[pName] )
			{
				AudioSource src	= this.GetSourceFromPool( pName );
				src.pitch		= pPitch;
				src.PlayDelayed( delay );
				this._AudioTimes[pName]	= Time.timeSinceLevelLoad + delay;
			}
		}
		else
		{
			AudioSource src	= this.GetSourceFromPool( pName );
			src.pitch		= pPitch;
			src.PlayDelayed( delay );
			this._AudioTimes.Add( pName, Time.timeSinceLevelLoad + delay );
		}
	}

	public void PlaySound( string pName, float pPitch, float pVolume )
	{
		if( !SaveDataHandler.Data.SoundOn )
		{
			return;
		}
		float delay	= GetSoundDelay( pName );
		
		if( delay > this._MaxSoundDelay )
		{
			return;
		}
		
		if( this._AudioTimes.ContainsKey( pName ) )
		{
			if( Time.time + delay > this._AudioTimes[pName] )
			{
				AudioSource src	= this.GetSourceFromPool( pName );
				src.pitch		= pPitch;
				src.volume		= pVolume;
				src.PlayDelayed( delay );
				this._AudioTimes[pName]	= Time.timeSinceLevelLoad + delay;
			}
		}
		else
		{
			AudioSource src	= this.GetSourceFromPool( pName );
			src.pitch		= pPitch;
			src.volume		= pVolume;
			src.PlayDelayed( delay );
			this._AudioTimes.Add( pName, Time.timeSinceLevelLoad + delay );
		}
	}

	public void PlaySoundWithSemitoneOffset( string pName, int pSemitoneOffset )
	{
		if( !SaveDataHandler.Data.SoundOn )
		{
			return;
		}
		float delay	= GetSoundDelay( pName );
		
		if( delay > this._MaxSoundDelay )
		{
			return;
		}
		
		if( this._AudioTimes.ContainsKey( pName ) )
		{
			if( Time.time + delay > this._AudioTimes[pName] )
			{
				AudioSource src	= this.GetSourceFromPool( pName );
				// 1.05946 is about the twelfth root of 2, the equal-tempered semitone ratio. An
				// offset of +12 gives pitch about 2.0, and -12 gives about 0.5.
				float pitch		= Mathf.Pow( 1.05946f, pSemitoneOffset ); 
				src.pitch		= pitch;
				src.PlayDelayed( delay );
				this._AudioTimes[pName]	= Time.timeSinceLevelLoad + delay;
			}
		}
		else
		{
			AudioSource src	= this.GetSourceFromPool( pName );
			float pitch		= Mathf.Pow( 1.05946f, pSemitoneOffset ); 
			src.pitch		= pitch;
			src.PlayDelayed( delay );
			this._AudioTimes.Add( pName, Time.timeSinceLevelLoad + delay );
		}
	}
}
