/*
 * Holds a line effect object's settings read from XML: an end-parent name, two radians stored as
 * reciprocals, and texture tiling. It spawns its child from manager prefab 6 through its EffChild.
 */
using System.Xml;
using System.Globalization;
using UnityEngine;

namespace EffectSys
{// object of thunder
	public class EffLine : EffObj
	{
        public string   end_parent = string.Empty;
        public float    big_radian = 0.3f;
        public float    small_radian = 1.0f;
        
        public int tile_x = 1;
        public int tile_y = 1;
        public float sec_tile_change = 0;

		public EffLine(EffTemplate ownerTo, XmlElement elt)
        {
            // The owner is set first, then the inherited reader runs before this element's own
            // attributes are read.
            owner = ownerTo;
            _InheritFrom(elt);
            _ReadFrom(elt);
        }

        protected override void _ReadFrom(XmlElement elt)
        {
            base._ReadFrom(elt);
            
            // Always assigned, so a missing attribute gives an empty string.
            end_parent = elt.GetAttribute("end_parent");
            
            if(elt.HasAttribute("big_radian"))
                big_radian = 1 / float.Parse(elt.GetAttribute("big_radian"), CultureInfo.InvariantCulture);
            if(elt.HasAttribute("small_radian"))
                small_radian = 1 / float.Parse(elt.GetAttribute("small_radian"), CultureInfo.InvariantCulture);
            
            if (elt.HasAttribute("tile_x"))
                tile_x = int.Parse(elt.GetAttribute("tile_x"));
            if (elt.HasAttribute("tile_y"))
                tile_y = int.Parse(elt.GetAttribute("tile_y"));
            if (elt.HasAttribute("sec_tile_change"))
                sec_tile_change = float.Parse(elt.GetAttribute("sec_tile_change"), CultureInfo.InvariantCulture);
        }
        
        public override bool CreateChild(Effect owner)
        {
            var obj = MonoBehaviour.Instantiate(EffManager.single.prefab[6]);

            var child = (obj as GameObject).GetComponent<EffChild>();

            // Hands the new EffChild the running effect and this description; always returns true.
            child.Init(owner, this);
            return true;
        }
    }
}
