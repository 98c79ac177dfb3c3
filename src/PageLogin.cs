/*
 * Login page whose Awake only assigns "nothing" to keyEscape.
 */
using UnityEngine;

using JDefine;

public class PageLogin : GUIPage {
	public void Awake() {
		keyEscape = "nothing";
	}
}
