/*
 * Holds a trail's settings read from XML, adding only trace_sec to the base settings, and spawns
 * it from manager prefab 4 through its ChildTrailer.
 */
using System.Xml;
using System.Globalization;
using UnityEngine;

namespace EffectSys
{// object of trail effect
    public class EffTrail : EffObj
    {
        public float    trace_sec = 1.0f;

        public EffTrail(EffTemplate ownerTo, XmlElement elt)
        {
            owner = ownerTo;
            _InheritFrom(elt);
            _ReadFrom(elt);
        }
        protected override void _ReadFrom(XmlElement elt)
        {
            base._ReadFrom(elt);
            if(elt.HasAttribute("trace_sec"))
                trace_sec = float.Parse(elt.GetAttribute("trace_sec"), CultureInfo.InvariantCulture);
        }

        public override bool CreateChild(Effect owner)
        {
            var obj = MonoBehaviour.Instantiate(EffManager.single.prefab[4]);

            var child = (obj as GameObject).GetComponent<ChildTrailer>();
            child.Init(owner, this);
            // Always returns true.
            return true;
        }
    }
}
