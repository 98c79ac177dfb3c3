using UnityEngine;

namespace ContainerSys
{
	// Prefabs of the GUI frames (Resources/GUI) and of the help tips (Resources/Tip), by name.
	public class GUIContainer : MonoBehaviour
	{
		private static bool created = false;
		private static GUIContainer _instance = null;

		// Frames whose prefab sets inspector values; the others are loaded from Resources/GUI.
		public GameObject[] guis;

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
			if (guis != null)
			{
				foreach (GameObject go in guis)
				{
					if (go.name == name)
						return go;
				}
			}
			return Resources.Load<GameObject>("GUI/" + name);
		}

		public GameObject GetTip(string name)
		{
			return Resources.Load<GameObject>("Tip/" + name);
		}
	}
}
