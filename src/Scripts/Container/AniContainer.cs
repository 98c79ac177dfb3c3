/*
 * Keeps one persistent scene object that indexes the animation clips from several inspector-filled
 * arrays by lower-cased clip name, so clips can be looked up by name in any letter case. The first
 * instance to run Awake survives scene loads and builds the index; any later instance destroys its
 * own GameObject before indexing. The static single accessor finds the instance lazily with
 * FindObjectOfType and caches it.
 */
using UnityEngine;

namespace ContainerSys
{
	public class AniContainer : MonoBehaviour
	{
		private static bool   created = false;
		private static AniContainer _instance = null;

		public AnimationClip[] aniGuardian;

		public AnimationClip[] aniFighter;

		public AnimationClip[] aniHunter;
		
		public AnimationClip[] aniMagician;
		
		public AnimationClip[] aniPriest;
		
		public AnimationClip[] aniMonster;

		public AnimationClip[] aniOpening;

		/// <summary>
		/// Keys are lower-cased clip names; Dictionary.Add throws if two clips in any of the arrays
		/// share a name after lower-casing.
		/// </summary>
		System.Collections.Generic.Dictionary<string, AnimationClip> dicAni 
			= new System.Collections.Generic.Dictionary<string, AnimationClip>();
		
		void Awake()
		{
			if ( created ) {
				DestroyObject( gameObject );
				return;
			}

			DontDestroyOnLoad( gameObject ); 
			created = true;

			for (int i = 0; i < aniGuardian.Length; ++i)
				dicAni.Add( aniGuardian[i].name.ToLower(), aniGuardian[i] );
			
			for (int i = 0; i < aniFighter.Length; ++i)
				dicAni.Add( aniFighter[i].name.ToLower(), aniFighter[i] );

			for (int i = 0; i < aniHunter.Length; ++i)
				dicAni.Add(aniHunter[i].name.ToLower(), aniHunter[i]);

			for (int i = 0; i < aniMagician.Length; ++i)
				dicAni.Add(aniMagician[i].name.ToLower(), aniMagician[i]);

			for (int i = 0; i < aniPriest.Length; ++i)
				dicAni.Add(aniPriest[i].name.ToLower(), aniPriest[i]);

			for (int i = 0; i < aniMonster.Length; ++i)
			{
				// Only the monster array skips empty slots.
				if( aniMonster[i] == null )
					continue;
				dicAni.Add(aniMonster[i].name.ToLower(), aniMonster[i]);
			}

			for (int i = 0; i < aniOpening.Length; ++i)
				dicAni.Add(aniOpening[i].name.ToLower(), aniOpening[i]);
		}

		public bool isExist(string str)
		{
			// The query is lower-cased too, so "Attack" and "attack" hit the same entry.
			return dicAni.ContainsKey(str.ToLower());
		}

		public AnimationClip GetAnimation(string str)
		{
			AnimationClip clip;
			if (dicAni.TryGetValue(str.ToLower(), out clip))
				return clip;

			Debug.LogError("can not found ani '" + str + "'");
			return null;
		}

		public static AniContainer single
		{
			get 
			{
				// Unity's bool conversion is false for a destroyed object as well as for null, so
				// a destroyed cached instance triggers a fresh search.
				if( !_instance ) {
					_instance = FindObjectOfType( typeof ( AniContainer ) ) as AniContainer;
					if( !_instance ) {
						Debug.LogError( "Can not found object 'AniContainer'" );
						return null;
					}
				}
				return _instance; 
			}
		}

	}
}
