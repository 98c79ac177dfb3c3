/*
 * Textured plane part of a template, read as EffObj, with its child copied from the manager's
 * prefab 0.
 */
using System.Xml;
using UnityEngine;

namespace EffectSys
{// object of textured plane
	public class EffPlane : EffObj
	{
		public EffPlane(EffTemplate ownerTo, XmlElement elt) : base(ownerTo, elt)
		{
		}

		public override bool CreateChild(Effect owner)
		{
			var obj = MonoBehaviour.Instantiate(EffManager.single.prefab[0]);

			var child = (obj as GameObject).GetComponent<EffChild>();
			child.Init(owner, this);
			return true;
		}
	}
}
