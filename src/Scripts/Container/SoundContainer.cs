/*
 * Keeps one persistent object holding battle, voice and UI audio clips indexed by lower-cased
 * name, and plays them at the world origin. As in the animation container, the first Awake wins,
 * survives scene loads and builds the index, and later instances destroy themselves. Get returns a
 * clip for other callers, Play fires it as a one-shot, and is_exist lets callers probe for the
 * instance without the error log that single writes.
 */
using UnityEngine;

namespace ContainerSys
{
	public class SoundContainer : MonoBehaviour
	{
		private static bool created = false;
		private static SoundContainer _instance = null;

		public AudioClip[]	audioBattle;
		public AudioClip[]	audioVoice;
		public AudioClip[]	audioUI;

		/// <summary>
		/// Shared key space across all three arrays: one name used in two arrays makes Add throw
		/// during Awake.
		/// </summary>
		System.Collections.Generic.Dictionary<string, AudioClip> dicAudio = new System.Collections.Generic.Dictionary<string, AudioClip> ();
		
		void Awake()
		{
			if (created)
			{
				DestroyObject(gameObject);
				return;
			}
			else
			{
				created = true;
				DontDestroyOnLoad(gameObject);

				foreach( AudioClip clip in audioBattle )
					dicAudio.Add( clip.name.ToLower(), clip ); 
				
				foreach( AudioClip clip in audioVoice )
					dicAudio.Add( clip.name.ToLower(), clip ); 
				
				foreach( AudioClip clip in audioUI )
					dicAudio.Add( clip.name.ToLower(), clip ); 
			}
		}

		public AudioClip Get(string name)
		{
			AudioClip clip;
			// On a miss TryGetValue leaves clip null, so callers receive null after the error is
			// logged.
			if (!dicAudio.TryGetValue(name.ToLower(), out clip))
				Debug.LogError("can't found audio '" + name.ToLower() + "'");
			return clip;
		}

		/// <summary>
		/// Runs the same lazy lookup and caching as single but reports absence as false instead of
		/// logging.
		/// </summary>
		public static bool is_exist
		{
			get
			{
				if ( !_instance ) {
					_instance = FindObjectOfType( typeof ( SoundContainer ) ) as SoundContainer;
					if ( !_instance )
						return false;
				}
				return true;
			}
		}

		
		public static SoundContainer single
		{
			get
			{
				if( !_instance ) {
					_instance = FindObjectOfType( typeof ( SoundContainer ) ) as SoundContainer;
					if( !_instance ) {
						Debug.LogError( "Can not found object 'SoundContainer'" );
						return null;
					}
				}
				return _instance; 
			}
		}
		
		public void Play(string name)
		{
			Play(name, 1f);
		}

		public void Play(string name, float volume)
		{
			// Nothing plays when the Sound option is off, even for a valid name.
			if (!Any.options[(int)Any.OptName.Sound].on)
				return;
			AudioClip clip;
			if (!dicAudio.TryGetValue(name.ToLower(), out clip))
			{
				Debug.LogError("can't found audio '" + name.ToLower() + "'");
				return;
			}

			// While the game is paused, the time scale is raised to 0.001 for the duration of the
			// call and then set back to zero.
			if (Time.timeScale == 0f)
			{
				Time.timeScale = 0.001f;
				// The clip is played at half the requested volume, so the default volume of 1
				// gives 0.5.
				AudioSource.PlayClipAtPoint(clip, Vector3.zero, 0.5f * volume);
				Time.timeScale = 0f;
			}
			else
				AudioSource.PlayClipAtPoint(clip, Vector3.zero, 0.5f * volume);
		}
	}
}
