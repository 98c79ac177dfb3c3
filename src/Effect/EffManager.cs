using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace EffectSys
{
	/// <summary>
	/// Effect templates (DataEffect scene) and the effects playing.
	/// Each TextAsset is one template: its name is the effect name, its text the effect XML read by EffTemplate.
	/// xmlUI (effects of the GUI) are read first (ready_ui), then xmlEffect (ready).
	/// effect: the object copied for each played effect (with an Effect component);
	/// prefab: 0 plane, 1 billboard, 2 particle, 3 slash, 4 trailer, 5 mesh, 6 line, 7 ring.
	/// </summary>
	public class EffManager : MonoBehaviour
	{
		private static bool created = false;
		private static EffManager _instance = null;

		public GameObject effect;
		public GameObject[] prefab;
		public TextAsset[] xmlUI;
		public TextAsset[] xmlEffect;

		[HideInInspector] public bool ready = false;
		[HideInInspector] public bool ready_ui = false;
		[HideInInspector] public bool activated = false;
		[HideInInspector] public Transform trCamera = null;

		private Dictionary<string, EffTemplate> dicTemplate = new Dictionary<string, EffTemplate>();
		private Dictionary<int, Effect> dicEff = new Dictionary<int, Effect>();
		private int next_uid = 0;

		void Awake()
		{
			if ( created ) {
				DestroyObject( gameObject );
				return;
			}

			DontDestroyOnLoad( gameObject );
			created = true;
		}

		IEnumerator Start()
		{
			foreach (TextAsset ta in xmlUI)
				_load(ta);
			ready_ui = true;

			for (int i = 0; i < xmlEffect.Length; i++)
			{
				_load(xmlEffect[i]);
				if (i % 10 == 9)
				{
					LoadingState.SetGaugeRate(LoadingState.Category.Effect, (i + 1) / (float)xmlEffect.Length);
					yield return null;
				}
			}

			ready = true;
			LoadingState.SetGaugeRate(LoadingState.Category.Effect, 1f);
		}

		private void _load(TextAsset ta)
		{
			string name = ta.name.ToLower();
			if (dicTemplate.ContainsKey(name))
			{
				Debug.LogError("already exist effect '" + name + "'");
				return;
			}
			dicTemplate.Add(name, new EffTemplate(name, ta.text));
		}

		public static bool exist
		{
			get
			{
				if ( !_instance ) {
					_instance = FindObjectOfType( typeof ( EffManager ) ) as EffManager;
					if ( !_instance )
						return false;
				}
				return true;
			}
		}

		public static EffManager single
		{
			get
			{
				if( !_instance ) {
					_instance = FindObjectOfType( typeof ( EffManager ) ) as EffManager;
					if( !_instance ) {
						Debug.LogError( "Can not found object 'EffManager'" );
						return null;
					}
				}
				return _instance;
			}
		}

		public EffTemplate GetTemplate(string name)
		{
			EffTemplate tmpl;
			if (dicTemplate.TryGetValue(name.ToLower(), out tmpl))
				return tmpl;

			Debug.LogError("can not found effect '" + name + "'");
			return null;
		}

		public void SetCamera(Transform trCam)
		{
			trCamera = trCam;
		}

		public Effect AddUnitEff(string name, Transform transUnit)
		{
			return AddUnitEff(name, transUnit, -1);
		}

		public Effect AddUnitEff(string name, Transform transUnit, int tarForce)
		{
			EffTemplate tmpl = GetTemplate(name);
			if (tmpl == null || transUnit == null)
				return null;

			Effect eff = tmpl.CreateEff(next_uid++, transUnit, tarForce);
			dicEff.Add(eff.uid, eff);
			return eff;
		}

		public Effect AddFreeEff(string name, Vector3 pos)
		{
			EffTemplate tmpl = GetTemplate(name);
			if (tmpl == null)
				return null;

			Effect eff = tmpl.CreateEff(next_uid++, pos);
			dicEff.Add(eff.uid, eff);
			return eff;
		}

		public void RemoveEff(int uid)
		{
			Effect eff;
			if (!dicEff.TryGetValue(uid, out eff))
				return;

			dicEff.Remove(uid);
			if (eff)
				Destroy(eff.gameObject);
		}

		// an effect that ended by itself
		public void Forget(int uid)
		{
			dicEff.Remove(uid);
		}
	}
}
