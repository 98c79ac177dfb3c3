/*
 * Runs the launcher scene: it fetches the core config and notice from the patch server. It then
 * either downloads a replacement APK and hands it to the installer, or downloads the asset bundles
 * listed in the current pack's CRC file and loads the Login scene. Start drives this as a
 * coroutine. Update polls the shared m_wwwBundle request each frame to fill the progress bar, and
 * it spins the launcher camera. A failure sets m_bAnyKeyToExit, and Update then waits for a click
 * to quit.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UtilSys;

public class BundleHelper : MonoBehaviour {
	/// <summary>
	/// Holds bundles keyed by their name in the CRC list. It is static, so it outlives this
	/// launcher object, and it is cleared at the start of each pack pass.
	/// </summary>
	static Dictionary<string, AssetBundle> m_dicBundle = new Dictionary<string, AssetBundle>();

	WWW m_wwwBundle;
	/// <summary>
	/// True from launcher Awake until pageMgrLoad clears it; read through isLauncher.
	/// </summary>
	static bool m_bIsLauncher = false;
	bool m_bAnyKeyToExit;
	bool m_bDownloadAPK;
	bool m_bDownloadPack;

	UILabel m_lbMsg;
	UILabel m_lbProgress;
	UILabel m_lbDownload;
	UISprite m_spProgress;
	Transform trCamera;
	float angleCamera;

	/// <summary>
	/// Index of the CRC entry now downloading; Update compares it with nIdxToShow, which starts at
	/// -1, so the count label is rewritten only when the index changes.
	/// </summary>
	int nIdxToPack;
	int nIdxToShow = -1;
	string[] strCRCList;

	TweenAlpha taWeldato;
	TweenAlpha taDRARALIO;

	/// <summary>
	/// FileMode.Create truncates any earlier temp.apk, so each call replaces the file before it is
	/// passed to Info.InstallAPK.
	/// </summary>
	public static void RunBytes(byte[] bytes) {
		FileStream fs = new FileStream(Application.persistentDataPath + "/temp.apk", FileMode.Create);
		fs.Seek(0, SeekOrigin.Begin);
		fs.Write(bytes, 0, bytes.Length);
		fs.Flush();
		fs.Close();
		Info.InstallAPK(Application.persistentDataPath, "temp.apk");
	}

	public static string GetCorePath() {
		return "http://patch.example/Feira/";
	}
	public static string GetStoreFullName() {
		return "playstore";
	}
	public static string GetStoreShortName() {
		return "p";
	}
	public static string GetReviewPath() {
		return "market://details?id=com.example.feirasky";
	}
	public static string GetPlatformID() {
		return "0405";
	}
	public static string GetCouponPath() {
		return "http://coupon.example/sf/coupon/coupon.asp?";
	}

	public static bool isLauncher {
		get {
			return m_bIsLauncher;
		}
	}
	public static void pageMgrLoad(){
		m_bIsLauncher = false;
	}

	void Awake() {
		m_bIsLauncher = true;
		Info.InitScreen();
		m_lbMsg = Any.GetChild<UILabel>(transform, "msg");
		m_spProgress = Any.GetChild<UISprite>(transform, "progressbar");
		m_lbProgress = Any.GetChild<UILabel>(m_spProgress.transform, "value");
		m_lbDownload = Any.GetChild<UILabel>(m_spProgress.transform, "desc");
		trCamera = GameObject.Find("CameraLauncher").transform;
		
		transform.parent.FindChild("FadeOut").gameObject.SetActive(false);
		
		Transform trGoogle = transform.parent.FindChild("FadeOutGoogle");
		trGoogle.gameObject.SetActive(true);
		taWeldato = trGoogle.FindChild("Weldato").GetComponent<TweenAlpha>();
		taDRARALIO = trGoogle.FindChild("PELVINO").GetComponent<TweenAlpha>();
	}
	void _show_msg(string msg, bool exit) {
		m_lbMsg.text = BundleHelperStr.GetSTR(msg);
		m_bAnyKeyToExit = exit;
	}
	void _hide_gauge(string reason) {
		m_spProgress.gameObject.SetActive(false);
		m_lbMsg.text = BundleHelperStr.GetSTR(reason);
	}
	IEnumerator Start() {
		yield return null;
		yield return null;

		if (taWeldato) {
			taWeldato.enabled = true;
		}
		if (taDRARALIO) {
			taDRARALIO.enabled = true;
		}

		string strWWW = GetCorePath() + "FeiraSky.txt";
		WWW www = new WWW(strWWW);
		yield return www;
		if (!string.IsNullOrEmpty(www.error)) {
			_show_msg("UI0488", true);
			yield break;
		}
		string strAll = www.text;
		string strProblem;
		if (Info.InitCore(strAll, out strProblem)) {
			strProblem = string.Empty;
			
			strWWW = GetCorePath() + "FeiraSkyNotice.txt";
			WWW wwwNotice = new WWW(strWWW);
			yield return wwwNotice;
			strAll = wwwNotice.text;
			Info.InitNotice(strAll);
		}
		else {
			// If InitCore fails and the repair flag is set, the text InitCore returned stays in
			// strProblem and is shown below; otherwise the link decides between an APK update and
			// an error.
			if (!Info._bRepairServer) {
				if (Info._strLinkweb.Length > 8) {
					int idx = Info._strLinkweb.ToLower().IndexOf(".apk");
					// Accepts ".apk" only within the last five characters: for a 20-character link
					// ending in .apk, idx is 16, and 14 < 16 < 20.
					if (idx > Info._strLinkweb.Length - 6 && idx < Info._strLinkweb.Length) {
						strProblem = string.Empty;
						m_bDownloadAPK = true;
					}
					else {
						strProblem = BundleHelperStr.GetSTR("UI0411");
					}
				}
				else {
					strProblem = BundleHelperStr.GetSTR("UI0406");
				}
				
			}
		}
		
		// An empty or one-character strProblem counts as no problem.
		if (strProblem.Length > 1) {
			m_lbMsg.text = strProblem;
			m_bAnyKeyToExit = true;
			yield break;
		}

		WeldatoLoginSystem.Obj.BannerInit(GetPlatformID(), Info.GetVersionString());

		// The APK path ends here either way. On success the bytes are installed and the app quits;
		// on error the gauge is hidden; both leave the click-to-exit state set.
		if (m_bDownloadAPK) {
			m_wwwBundle = new WWW(Info._strLinkweb);
			yield return m_wwwBundle;
			if (!string.IsNullOrEmpty(m_wwwBundle.error)) {
				_hide_gauge("UI0409");
			}
			else if (m_wwwBundle.isDone) {
				_hide_gauge("UI0410");
				RunBytes(m_wwwBundle.bytes);
				Application.Quit();
			}
			m_bAnyKeyToExit = true;
			yield break;
		}

		int volumeLast = PlayerPrefs.GetInt("LastPackVol", -1);
		// A missing LastPackVol reads as -1, so a first run counts as a new pack. The flag only
		// decides whether Update shows download labels; the bundles below are loaded in both
		// cases.
		m_bDownloadPack = !(volumeLast == Info._nVolPack);
		if (!m_bDownloadPack)
		{
			Debug.Log("Same Pack!(" + volumeLast + ")");
		}

		// Pack CRC 정보 파일
		string strPackInfo = Info._strPathPack + "Pack_" + Info._nVolPack.ToString() + "/";
		strPackInfo += "Android"; // ANDROID PACK
		strPackInfo += "_CRC.txt";

		WWW wwwCRCInfo = new WWW(strPackInfo);
		yield return wwwCRCInfo;

		if (!string.IsNullOrEmpty(wwwCRCInfo.error))
		{
			_show_msg("UI0488", true);
			m_bAnyKeyToExit = true;
			yield break;
		}

		// Each line must be name,crc; uint.Parse throws on a line without a numeric second field.
		strCRCList = wwwCRCInfo.text.Split('\n');

		// Player pack download
		m_dicBundle.Clear();
		
		int nCurPackCnt = 0;
		int nTotalPackCnt = strCRCList.Length;
		for (nIdxToPack = 0; nIdxToPack < strCRCList.Length; ++nIdxToPack)
		{
			string [] strCRCInfo = strCRCList[nIdxToPack].Split(',');
			string strCRCName = strCRCInfo[0];
			uint nCRCVal = uint.Parse(strCRCInfo[1]);
			string addr = Info._strPathPack + "Pack_" + Info._nVolPack.ToString() + "/" + strCRCName;
			nCurPackCnt = nIdxToPack + 1;
			Debug.Log(nCurPackCnt + "/" + nTotalPackCnt + " Checking Pack '" + addr + "'");
			// The URL includes the pack volume, so a new volume uses new cache entries. With a
			// fixed version of 1, a cached copy is reused when present, and the CRC checks the
			// loaded data.
			m_wwwBundle = WWW.LoadFromCacheOrDownload(addr, 1, nCRCVal); // cachedVersionID, cachedCRC
			yield return m_wwwBundle;
			if (!string.IsNullOrEmpty(m_wwwBundle.error))
			{
				Debug.LogError(m_wwwBundle.error);
				_hide_gauge("UI0409");
				m_bAnyKeyToExit = true;
				break;
			}
			else if (m_wwwBundle.isDone)
			{
				Debug.Log("Download Pack finish");
			}

			m_dicBundle.Add(strCRCName, m_wwwBundle.assetBundle);
		}

		// Only a complete set is recorded in LastPackVol, so after a failed pass the next launch
		// still counts the pack as new.
		if (m_dicBundle.Count == nTotalPackCnt) {
			PlayerPrefs.SetInt("LastPackVol", Info._nVolPack);
			Application.LoadLevel("Login");
		}
		else {
			_hide_gauge("UI0409");
		}
	}

	void Update() {
		// Turns 10 degrees per second, one full turn every 36 seconds, with a fixed 20-degree tilt
		// about the x axis.
		angleCamera += Time.deltaTime * 10;
		if (angleCamera > 360) {
			angleCamera -= 360;
		}
		trCamera.localRotation = Quaternion.AngleAxis(angleCamera, Vector3.up) * Quaternion.AngleAxis(-20.0f, Vector3.right);

		if (m_bAnyKeyToExit) {
			if (Input.GetMouseButtonDown(0)) {
				// A click opens the web link when one longer than 8 characters is set and the APK
				// path was not taken, then quits.
				if (Info._strLinkweb.Length > 8 && !m_bDownloadAPK) {
					Application.OpenURL(Info._strLinkweb);
				}
				Application.Quit();
			}
		}
		else {
			if (Input.GetKeyDown(KeyCode.Escape)) {
				WeldatoLoginSystem.Obj.BannerFinish();
			}

			if (m_wwwBundle != null) {
				if (m_spProgress.gameObject.activeSelf) {
					m_spProgress.fillAmount = m_wwwBundle.progress;
					// The cast truncates, so progress 0.375 shows as 37%.
					int val = (int)(m_wwwBundle.progress * 100);
					m_lbProgress.text = val.ToString() + "%";
 
					if (m_bDownloadPack && strCRCList != null && nIdxToShow != nIdxToPack) {
						nIdxToShow = nIdxToPack;
						m_lbDownload.text = BundleHelperStr.GetSTR("UI0408") + "(" + (nIdxToShow + 1) + "/" + strCRCList.Length + ")";
					}
				}
				else if (m_bDownloadAPK || m_bDownloadPack) {
					// Runs on the first frame of a download, when the bar is still hidden: the bar
					// is shown and labeled, and later frames take the branch above.
					m_lbMsg.text = string.Empty;
					m_spProgress.gameObject.SetActive(true);
					m_lbDownload.text = BundleHelperStr.GetSTR(m_bDownloadAPK?"UI0407":"UI0408");
				}
			}
		}
	}
}
