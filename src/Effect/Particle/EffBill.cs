/*
 * Billboard part of a template; its child is copied from the manager's prefab 1.
 */
using System.Xml;
using UnityEngine;

namespace EffectSys
{// object of billboard, turned to the effect camera
	public class EffBill : EffObj
	{
		public EffBill(EffTemplate ownerTo, XmlElement elt) : base(ownerTo, elt)
		{
		}

		public override bool CreateChild(Effect owner)
		{
			var obj = MonoBehaviour.Instantiate(EffManager.single.prefab[1]);

			var child = (obj as GameObject).GetComponent<EffChild>();
			child.Init(owner, this);
			// Set after Init, marking this child as a billboard.
			child.billboard = true;
			return true;
		}
	}
}
