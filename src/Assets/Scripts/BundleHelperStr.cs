/*
 * Loads the launcher string table from taList into a static StringsMono once and serves lookups
 * through the static GetSTR methods; any later instance destroys its own GameObject.
 */
using UnityEngine;
using UtilSys;

public class BundleHelperStr : MonoBehaviour {
	private static Strings _instance = null;
	private static bool bCreated = false;
	public static bool bInit = false;
	public static StringsMono m_strData;

	public TextAsset[] taList;

	public void Awake() {
		if (bCreated) {
			Destroy(this.gameObject);
		}
		else {
			bCreated = true;
			Init();
		}
	}

	public void Init() {
		if (bInit) {
			return;
		}
		bInit = true;

		m_strData = new StringsMono();
		m_strData.taList = taList;
		m_strData.Init();
	}
	public static string GetSTR(string key) {
		return m_strData.GetSTR(key);
	}
	public static string GetSTR(string key, string param) {
		// Fills the _1_ placeholder: an entry "Lv _1_" with param "5" gives "Lv 5".
		return m_strData.GetSTR(key).Replace("_1_", param);
	}
	public static Strings single {
		get {
			if(_instance == null) {
				_instance = FindObjectOfType(typeof(Strings)) as Strings;
				if(!_instance) {
					Debug.LogError("Can not found object 'Strings unity'");
					return null;
				}
			}
			return _instance;
		}
	}
}
