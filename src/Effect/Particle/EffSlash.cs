/*
 * Holds a slash arc's settings read from XML and spawns it from manager prefab 3 through its
 * ChildSlash.
 */
using System.Xml;
using System.Globalization;
using UnityEngine;

namespace EffectSys
{// object of slasher
    public class EffSlash : EffObj
    {
        /// <summary>
        /// Angles are stored in radians; the defaults span -90 to 90 degrees.
        /// </summary>
        public float angleStart = -Mathf.PI / 2f;
        public float angleEnd = Mathf.PI / 2f;
        public float inner = 0.5f;

        public EffSlash(EffTemplate ownerTo, XmlElement elt)
        {
            owner = ownerTo;
            _InheritFrom(elt);
            _ReadFrom(elt);
        }

        protected override void _ReadFrom(XmlElement elt)
        {
            base._ReadFrom(elt);
            if(elt.HasAttribute("angleStart"))
            {
                angleStart = float.Parse(elt.GetAttribute("angleStart"), CultureInfo.InvariantCulture);
                // The XML gives degrees, converted here, so angleStart="45" becomes about 0.785.
                angleStart = angleStart/180f * Mathf.PI;
            }
            if(elt.HasAttribute("angleEnd"))
            {
                angleEnd = float.Parse(elt.GetAttribute("angleEnd"), CultureInfo.InvariantCulture);
                angleEnd = angleEnd/180 * Mathf.PI;
            }
            if(elt.HasAttribute("inner"))
                inner = float.Parse(elt.GetAttribute("inner"), CultureInfo.InvariantCulture);
            // Applied after parsing, so inner="0" or any negative value becomes 0.1.
            if (inner <= 0)
                inner = 0.1f;
        }

        public override bool CreateChild(Effect owner)
        {
            var obj = MonoBehaviour.Instantiate(EffManager.single.prefab[3]);

            var child = (obj as GameObject).GetComponent<ChildSlash>();
            child.Init(owner, this);
            return true;
        }
    }

}
