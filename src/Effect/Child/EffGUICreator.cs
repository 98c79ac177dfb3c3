using UnityEngine;

namespace EffectSys
{
	// Plays the effect eff_name where this GUI object is, each time it is enabled or asked to
	public class EffGUICreator : MonoBehaviour
	{
		public string eff_name = string.Empty;

		void OnEnable()
		{
			Generate();
		}

		public void Generate()
		{
			if (string.IsNullOrEmpty(eff_name) || !EffManager.exist || !EffManager.single.activated)
				return;

			Effect eff = EffManager.single.AddFreeEff(eff_name, transform.position);
			if (eff == null)
				return;

			eff.transform.parent = transform.parent;
			eff.gameObject.layer = gameObject.layer;
		}
	}
}
