using UnityEngine;

namespace ContainerSys
{
	// Prefabs of the GUI frames (Resources/GUI) and of the help tips (Resources/Tip), by name.
	public class GUIContainer : MonoBehaviour
	{
		private static bool created = false;
		private static GUIContainer _instance = null;

		public GameObject[] gui;		// prefabs set in the scene; the others are loaded from Resources/GUI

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
			if (gui != null)
			{
				foreach (GameObject go in gui)
				{
					if (go && go.name == name)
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
