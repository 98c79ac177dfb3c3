using UnityEngine;
using System.Collections.Generic;

namespace ContainerSys
{
	// Prefabs of the GUI frames and of the help tips, loaded from Resources by name.
	public class GUIContainer : MonoBehaviour
	{
		private static bool created = false;
		private static GUIContainer _instance = null;

		Dictionary<string, GameObject> dicGUI = new Dictionary<string, GameObject>();
		Dictionary<string, GameObject> dicTip = new Dictionary<string, GameObject>();

		void Awake()
		{
			if (created)
			{
				DestroyObject(gameObject);
				return;
			}
			created = true;
			DontDestroyOnLoad(gameObject);
		}

		public static GUIContainer single
		{
			get
			{
				if (!_instance)
				{
					_instance = FindObjectOfType(typeof(GUIContainer)) as GUIContainer;
					if (!_instance)
					{
						Debug.LogError("Can not found object 'GUIContainer'");
						return null;
					}
				}
				return _instance;
			}
		}

		public GameObject GetGUI(string name)
		{
			return Get(dicGUI, "GUI/", name);
		}

		public GameObject GetTip(string name)
		{
			return Get(dicTip, "Tip/", name);
		}

		GameObject Get(Dictionary<string, GameObject> dic, string folder, string name)
		{
			GameObject prefab;
			if (!dic.TryGetValue(name.ToLower(), out prefab))
			{
				prefab = Resources.Load(folder + name) as GameObject;
				if (prefab == null)
					Debug.LogError("can't found gui '" + name + "'");
				else
					dic.Add(name.ToLower(), prefab);
			}
			return prefab;
		}
	}
}
