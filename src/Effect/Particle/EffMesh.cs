/*
 * Mesh part of a template: it also reads a mesh name, and its child is copied from prefab 5.
 */
using System.Xml;
using UnityEngine;

namespace EffectSys
{// object of mesh
	public class EffMesh : EffObj
	{
		public string mesh = string.Empty;

		/// <summary>
		/// Same steps as EffObj's constructor, with owner set first.
		/// </summary>
		public EffMesh(EffTemplate ownerTo, XmlElement elt)
		{
			owner = ownerTo;
			_InheritFrom(elt);
			_ReadFrom(elt);
		}

		protected override void _ReadFrom(XmlElement elt)
		{
			base._ReadFrom(elt);
			if (elt.HasAttribute("mesh"))
				mesh = elt.GetAttribute("mesh");
		}

		public override bool CreateChild(Effect owner)
		{
			var obj = MonoBehaviour.Instantiate(EffManager.single.prefab[5]);

			var child = (obj as GameObject).GetComponent<EffChild>();
			child.Init(owner, this);
			return true;
		}
	}
}
