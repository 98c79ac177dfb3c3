/*
 * Downloads the same core config file as the launcher and reads the number between AppVer< and >.
 * It asks WeldatoLoginSystem to restart the app when that number differs from
 * Info.APPLICATION_VERSION. The object destroys itself once the check ends, whether reading failed
 * or the versions were compared.
 */
using UnityEngine;
using System.Collections;
using UtilSys;

public class CheckVersion : MonoBehaviour {
	IEnumerator Start() {
		Debug.Log("Check new version...");
		
		string strWWW = BundleHelper.GetCorePath() + "FeiraSky.txt";
		WWW www = new WWW(strWWW);
		yield return www;
		
		if (!string.IsNullOrEmpty(www.error)) {
			Debug.LogError("Can not download '" + strWWW + "'");
			Destroy(this.gameObject);
			yield break;
		}

		string strAll = www.text;
		string keyVer = "AppVer";
		string strOut;
		if (!JUtil.Load_Keyword(ref strAll, out strOut, keyVer + "<", ">", false)) {
			Debug.LogError("Can not read version");
			Destroy(this.gameObject);
			yield break;
		}
		int ver = int.Parse(strOut);
		if (ver != Info.APPLICATION_VERSION) {
			Debug.Log("Restart app(now ver:" + Info.APPLICATION_VERSION + ", new ver:" + strOut + ")");
			if (WeldatoLoginSystem.Obj != null) {
				WeldatoLoginSystem.Obj.AppRestart();
			}
		}
		else {
			Debug.Log("Same version(now ver:" + Info.APPLICATION_VERSION + ", new ver:" + strOut + ")");
		}

		Destroy(this.gameObject);
	}
}
