/*
 * Loads every animation event into a name-keyed dictionary, one TextAsset per frame, and serves
 * the events by name. Awake keeps the first instance alive across scenes and destroys later
 * copies. Names are lowercased, so lookups ignore case.
 */
using UnityEngine;
using System.Collections;
using System.Xml;

namespace ContainerSys
{
	// Animation events (DataEvent scene): each TextAsset holds <Events> with <Event name=".."> elements (see AniEvent)
	public class EventContainer : MonoBehaviour
	{
		private static bool created = false;
		private static EventContainer _instance = null;

		public TextAsset[] xmlEvent;

		System.Collections.Generic.Dictionary<string, AniEvent> dicEvt
			= new System.Collections.Generic.Dictionary<string, AniEvent>();

		void Awake()
		{
			if ( created ) {
				DestroyObject( gameObject );
				return;
			}

			DontDestroyOnLoad( gameObject );
			created = true;
		}

		/// <summary>
		/// Runs as a coroutine. It waits while an EffManager exists but has not finished its
		/// templates, because building an AniEvent reads them; with no EffManager it goes on at
		/// once, and make_eff keys then add no hit timing.
		/// </summary>
		IEnumerator Start()
		{
			// hit timing reads the effect templates
			while (EffectSys.EffManager.exist && !EffectSys.EffManager.single.ready)
				yield return null;

			for (int i = 0; i < xmlEvent.Length; ++i)
			{
				XmlDocument doc = new XmlDocument();
				doc.LoadXml(xmlEvent[i].text);
				foreach (XmlNode node in doc.DocumentElement.ChildNodes)
				{
					XmlElement elt = node as XmlElement;
					if (elt == null || elt.Name != "Event")
						continue;
					AniEvent evt = new AniEvent(elt);
					// A name repeated in any file keeps the first event and logs an error.
					if (dicEvt.ContainsKey(evt.name))
						Debug.LogError("already exist event '" + evt.name + "'");
					else
						dicEvt.Add(evt.name, evt);
				}
				// The gauge rate is files done over files in total; for example, file 2 of 4 gives
				// 0.5.
				LoadingState.SetGaugeRate(LoadingState.Category.Event, (i + 1) / (float)xmlEvent.Length);
				yield return null;
			}

			LoadingState.SetGaugeRate(LoadingState.Category.Event, 1f);
		}

		public bool isExist(string name)
		{
			return dicEvt.ContainsKey(name.ToLower());
		}

		public AniEvent GetAniEvents(string name)
		{
			AniEvent evt;
			if (dicEvt.TryGetValue(name.ToLower(), out evt))
				return evt;

			Debug.LogError("can not found event '" + name + "'");
			return null;
		}

		public static EventContainer single
		{
			get
			{
				if( !_instance ) {
					_instance = FindObjectOfType( typeof ( EventContainer ) ) as EventContainer;
					if( !_instance ) {
						Debug.LogError( "Can not found object 'EventContainer'" );
						return null;
					}
				}
				return _instance;
			}
		}
	}
}
