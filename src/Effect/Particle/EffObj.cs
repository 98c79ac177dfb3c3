/*
 * Reads one part of an effect template from an XML element and later builds that part's object
 * inside a played effect. The element named by "override" is read first and the element itself
 * second. Only attributes that are present are assigned, so the element's own values win and the
 * rest keep the virtual values or the defaults. Subclasses reuse this reading and give CreateChild
 * their own prefab.
 */
using System.Xml;
using System.Globalization;
using UnityEngine;

namespace EffectSys
{// part of an effect template ("Empty" element, and base of the other parts)
	public class EffObj
	{
		protected EffTemplate owner;

		public string	name = string.Empty;
		public string	parent = string.Empty;
		public float	time;
		public float	life;
		public Vector3	pos = Vector3.zero;
		public Vector3	rot = Vector3.zero;
		public Vector3	scale = Vector3.one;
		public Vector3	color = Vector3.one;
		public float	alpha = 1f;
		public string	texture = string.Empty;

		/// <summary>
		/// Lets a subclass set owner and run the reading steps itself.
		/// </summary>
		protected EffObj()
		{
		}

		public EffObj(EffTemplate ownerTo, XmlElement elt)
		{
			owner = ownerTo;
			_InheritFrom(elt);
			_ReadFrom(elt);
		}

		///<summary>Read the virtual element named by "override" first</summary>
		protected void _InheritFrom(XmlElement elt)
		{
			if (!elt.HasAttribute("override"))
				return;

			XmlElement virtualElt;
			// Looked up lowercased; when missing, the error is logged and the element's own
			// attributes are still read.
			if (EffTemplate.dicVirtual.TryGetValue(elt.GetAttribute("override").ToLower(), out virtualElt))
				_ReadFrom(virtualElt);
			else
				Debug.LogError("can not found virtual effect '" + elt.GetAttribute("override") + "'");
		}

		/// <summary>
		/// owner must be set before this runs, since the color lookup reads owner.dicColor.
		/// </summary>
		protected virtual void _ReadFrom(XmlElement elt)
		{
			if (elt.HasAttribute("name"))
				name = elt.GetAttribute("name");
			if (elt.HasAttribute("parent"))
				parent = elt.GetAttribute("parent");
			// Invariant culture, so a decimal point is expected whatever the device locale; text
			// that isn't a number makes float.Parse throw.
			if (elt.HasAttribute("time"))
				time = float.Parse(elt.GetAttribute("time"), CultureInfo.InvariantCulture);
			if (elt.HasAttribute("life"))
				life = float.Parse(elt.GetAttribute("life"), CultureInfo.InvariantCulture);

			if (elt.HasAttribute("x"))
				pos.x = float.Parse(elt.GetAttribute("x"), CultureInfo.InvariantCulture);
			if (elt.HasAttribute("y"))
				pos.y = float.Parse(elt.GetAttribute("y"), CultureInfo.InvariantCulture);
			if (elt.HasAttribute("z"))
				pos.z = float.Parse(elt.GetAttribute("z"), CultureInfo.InvariantCulture);
			if (elt.HasAttribute("rot_x"))
				rot.x = float.Parse(elt.GetAttribute("rot_x"), CultureInfo.InvariantCulture);
			if (elt.HasAttribute("rot_y"))
				rot.y = float.Parse(elt.GetAttribute("rot_y"), CultureInfo.InvariantCulture);
			if (elt.HasAttribute("rot_z"))
				rot.z = float.Parse(elt.GetAttribute("rot_z"), CultureInfo.InvariantCulture);
			// Read before the per-axis values, so scale="2" with scale_y="3" gives (2, 3, 2).
			if (elt.HasAttribute("scale"))
				scale = Vector3.one * float.Parse(elt.GetAttribute("scale"), CultureInfo.InvariantCulture);
			if (elt.HasAttribute("scale_x"))
				scale.x = float.Parse(elt.GetAttribute("scale_x"), CultureInfo.InvariantCulture);
			if (elt.HasAttribute("scale_y"))
				scale.y = float.Parse(elt.GetAttribute("scale_y"), CultureInfo.InvariantCulture);
			if (elt.HasAttribute("scale_z"))
				scale.z = float.Parse(elt.GetAttribute("scale_z"), CultureInfo.InvariantCulture);

			if (elt.HasAttribute("texture"))
				texture = elt.GetAttribute("texture");
			if (elt.HasAttribute("alpha"))
				alpha = float.Parse(elt.GetAttribute("alpha"), CultureInfo.InvariantCulture);
			if (elt.HasAttribute("color"))
			{
				Vector3 col;
				// Matched lowercased; an unknown name keeps the previous color.
				if (owner.dicColor.TryGetValue(elt.GetAttribute("color").ToLower(), out col))
					color = col;
				else
					Debug.LogError("can not found color '" + elt.GetAttribute("color") + "'");
			}

			// keys of the animations aimed at this part start with it
			if (name.Length > 0)
				EffTemplate.dicTimeOffset[name.ToLower()] = time;
		}

		/// <summary>
		/// Here owner is the playing Effect, not the template field it hides; the base part is an
		/// empty object named after the part, and the result is always true.
		/// </summary>
		public virtual bool CreateChild(Effect owner)
		{
			GameObject obj = new GameObject(name);
			EffChild child = obj.AddComponent<EffChild>();
			child.Init(owner, this);
			return true;
		}
	}
}
