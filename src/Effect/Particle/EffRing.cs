/*
 * Holds a ring effect object's settings read from XML (texture tiling, tile change time, width and
 * end radius). It spawns its child by instantiating manager prefab 7 and initialising its
 * EffChild.
 */
using System.Xml;
using System.Globalization;
using UnityEngine;


namespace EffectSys
{// object of ring
    public class EffRing : EffObj
    {
        public int tile_x = 1;
        public int tile_y = 1;
        public float sec_tile_change = 0;
        public float width = 1f;
        public float end_radius = 1f;

        public EffRing(EffTemplate ownerTo, XmlElement elt)
        {
            owner = ownerTo;
            _InheritFrom(elt);
            _ReadFrom(elt);
        }

        /// <summary>
        /// Reads the base settings first, then the ring attributes, each only when present; a
        /// malformed value throws.
        /// </summary>
        protected override void _ReadFrom(XmlElement elt)
        {
            base._ReadFrom(elt);

            if (elt.HasAttribute("tile_x"))
                tile_x = int.Parse(elt.GetAttribute("tile_x"));
            if (elt.HasAttribute("tile_y"))
                tile_y = int.Parse(elt.GetAttribute("tile_y"));
            if (elt.HasAttribute("sec_tile_change"))
                sec_tile_change = float.Parse(elt.GetAttribute("sec_tile_change"), CultureInfo.InvariantCulture);
            if (elt.HasAttribute("width"))
                width = float.Parse(elt.GetAttribute("width"), CultureInfo.InvariantCulture);
            if (elt.HasAttribute("end_radius"))
                end_radius = float.Parse(elt.GetAttribute("end_radius"), CultureInfo.InvariantCulture);
        }

        public override bool CreateChild(Effect owner)
        {
            var obj = MonoBehaviour.Instantiate(EffManager.single.prefab[7]);

            var child = (obj as GameObject).GetComponent<EffChild>();
            child.Init(owner, this);
            // Always returns true.
            return true;
        }
    }
}
