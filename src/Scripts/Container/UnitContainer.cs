/*
 * Indexes the unit prefabs set in the scene by lowercased name once in Awake, so lookups ignore
 * case. The first instance survives scene loads, and later copies are destroyed before they index
 * anything.
 */
using UnityEngine;

namespace ContainerSys
{
	// Unit prefabs (DataUnit scene), found by name
	public class UnitContainer : MonoBehaviour
	{
		private static bool created = false;
		private static UnitContainer _instance = null;

		public GameObject[] units;

		System.Collections.Generic.Dictionary<string, GameObject> dicUnit
			= new System.Collections.Generic.Dictionary<string, GameObject>();

		void Awake()
		{
			if ( created ) {
				DestroyObject( gameObject );
				return;
			}

			DontDestroyOnLoad( gameObject );
			created = true;

			for (int i = 0; i < units.Length; ++i)
			{
				// Null entries are skipped. Two prefabs with the same lowercased name keep the
				// later one, because the indexer overwrites.
				if ( units[i] == null )
					continue;
				dicUnit[units[i].name.ToLower()] = units[i];
			}
		}

		public bool isExist(string name)
		{
			return dicUnit.ContainsKey(name.ToLower());
		}

		public GameObject GetUnitRes(string name)
		{
			GameObject res;
			if (dicUnit.TryGetValue(name.ToLower(), out res))
				return res;

			// A missing name logs an error and returns null; isExist checks without logging.
			Debug.LogError("can not found unit '" + name + "'");
			return null;
		}

		public static UnitContainer single
		{
			get
			{
				if( !_instance ) {
					_instance = FindObjectOfType( typeof ( UnitContainer ) ) as UnitContainer;
					if( !_instance ) {
						Debug.LogError( "Can not found object 'UnitContainer'" );
						return null;
					}
				}
				return _instance;
			}
		}
	}
}
