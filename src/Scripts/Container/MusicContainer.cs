/*
 * Plays one background clip at a time on the object's AudioSource, picking it by MusicName index
 * into the music array. Play skips a restart when the same name and loop setting are already
 * playing. _play does nothing for Max, for an index past the array, or while the Music option is
 * off. Play still records the request in all these cases, so Recover can start it later.
 */
using UnityEngine;

namespace ContainerSys
{
	// Background music (DataMusic scene): one clip per MusicName, played on this object's AudioSource
	public class MusicContainer : MonoBehaviour
	{
		public enum MusicName : int
		{
			Opening = 0,
			Lobby,
			Shop,
			Serious,
			Appear,
			Win,
			Lose,
			PVP,
			FirstTrip,
			ForestBattle,
			SweetSmile,
			Advance,
			CasualShoes,
			WinterGames,
			Max
		}

		private static bool created = false;
		private static MusicContainer _instance = null;

		public AudioClip[] music;

		/// <summary>
		/// Max means no music has been requested yet.
		/// </summary>
		private MusicName now = MusicName.Max;
		private bool loopNow = true;

		void Awake()
		{
			if ( created ) {
				DestroyObject( gameObject );
				return;
			}

			DontDestroyOnLoad( gameObject );
			created = true;
		}

		public static MusicContainer single
		{
			get
			{
				if( !_instance ) {
					_instance = FindObjectOfType( typeof ( MusicContainer ) ) as MusicContainer;
					if( !_instance ) {
						Debug.LogError( "Can not found object 'MusicContainer'" );
						return null;
					}
				}
				return _instance;
			}
		}

		public void Play(MusicName name)
		{
			Play(name, true);
		}

		public void Play(MusicName name, bool loop)
		{
			// A different loop flag restarts even the same track; for example, Play(Lobby, false)
			// while Lobby loops starts it again from the beginning.
			if (name == now && loop == loopNow && audio.isPlaying)
				return;

			now = name;
			loopNow = loop;
			_play();
		}

		public void Stop()
		{
			audio.Stop();
		}

		// play the current music again (music option turned back on)
		public void Recover()
		{
			_play();
		}

		public MusicName GetNow()
		{
			return now;
		}

		public float GetPos()
		{
			return audio.time;
		}

		private void _play()
		{
			if (now == MusicName.Max || (int)now >= music.Length)
				return;
			if (!Any.options[(int)Any.OptName.Music].on)
				return;

			audio.Stop();
			audio.clip = music[(int)now];
			audio.loop = loopNow;
			audio.time = 0f;
			audio.Play();
		}
	}
}
