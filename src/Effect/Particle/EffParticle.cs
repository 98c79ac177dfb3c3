/*
 * Holds a particle emitter's settings read from XML. It spawns its child by instantiating manager
 * prefab 2 and initialising that child's ChildParticle with the running effect and this
 * description. Every attribute is optional, so settings not given keep their previous values.
 */
using System.Xml;
using System.Globalization;
using UnityEngine;

namespace EffectSys
{// object of particle
    public class EffParticle : EffObj
    {
        public int        amount = 1;
        public float      duration;
        public bool       duration_chaos;
        public float      grow;
        public float      speed = 4f;
        public float      damping = 1.0f;
        public float      life = 5f;
        public float      emitRange;
        public float      fadeout;
        public float      stretch;
        public bool       rndAngle;
        public bool       mirror;
        public bool       free = true;
        public Vector3    velocity = Vector3.zero;
        public float      velocity_angle;
        public int        tile_x = 1;
        public int        tile_y = 1;
        public int        tile_cycle = 1;
        public ParticleRenderMode modeRender;
        public string     end_parent = string.Empty;

        public EffParticle(EffTemplate ownerTo, XmlElement elt)
        {
            owner = ownerTo;
            _InheritFrom(elt);
            _ReadFrom(elt);
        }

        protected override void _ReadFrom(XmlElement elt)
        {
            base._ReadFrom(elt);
            // Each attribute is parsed only when present, so absent ones keep their current value;
            // a present but malformed value throws.
            if (elt.HasAttribute("amount"))
                amount = int.Parse(elt.GetAttribute("amount"));
            if (elt.HasAttribute("duration"))
                duration = float.Parse(elt.GetAttribute("duration"), CultureInfo.InvariantCulture);
            if (elt.HasAttribute("duration_chaos"))
                duration_chaos = bool.Parse(elt.GetAttribute("duration_chaos"));
            if(elt.HasAttribute("grow"))
                grow = float.Parse(elt.GetAttribute("grow"), CultureInfo.InvariantCulture);
            if(elt.HasAttribute("speed"))
                speed = float.Parse(elt.GetAttribute("speed"), CultureInfo.InvariantCulture);
            if (elt.HasAttribute("damping"))
                damping = float.Parse(elt.GetAttribute("damping"), CultureInfo.InvariantCulture);
            if(elt.HasAttribute("life"))
                life = float.Parse(elt.GetAttribute("life"), CultureInfo.InvariantCulture);
            // The XML attribute is named range.
            if(elt.HasAttribute("range"))
                emitRange = float.Parse(elt.GetAttribute("range"), CultureInfo.InvariantCulture);
            if(elt.HasAttribute("fadeout"))
                fadeout = float.Parse(elt.GetAttribute("fadeout"), CultureInfo.InvariantCulture);
            if(elt.HasAttribute("stretch"))
                stretch = float.Parse(elt.GetAttribute("stretch"), CultureInfo.InvariantCulture);
            
            // Velocity components are read separately, so giving only velocity_y leaves x and z as
            // they were.
            if(elt.HasAttribute("velocity_x"))
                velocity.x = float.Parse(elt.GetAttribute("velocity_x"), CultureInfo.InvariantCulture);
            if(elt.HasAttribute("velocity_y"))
                velocity.y = float.Parse(elt.GetAttribute("velocity_y"), CultureInfo.InvariantCulture);
            if(elt.HasAttribute("velocity_z"))
                velocity.z = float.Parse(elt.GetAttribute("velocity_z"), CultureInfo.InvariantCulture);
            if(elt.HasAttribute("velocity_angle"))
                velocity_angle = float.Parse(elt.GetAttribute("velocity_angle"), CultureInfo.InvariantCulture);
            // Unlike the line object, end_parent is overwritten only when the attribute is
            // present.
            if (elt.HasAttribute("end_parent"))
                end_parent = elt.GetAttribute("end_parent");
            if (elt.HasAttribute("free"))
                free = bool.Parse(elt.GetAttribute("free"));

            if (elt.HasAttribute("tile_x"))
                tile_x = int.Parse(elt.GetAttribute("tile_x"));
            if (elt.HasAttribute("tile_y"))
                tile_y = int.Parse(elt.GetAttribute("tile_y"));
            if (elt.HasAttribute("tile_cycle"))
                tile_cycle = int.Parse(elt.GetAttribute("tile_cycle"));

            if (elt.HasAttribute("rndAngle"))
                rndAngle = bool.Parse(elt.GetAttribute("rndAngle"));
            if (elt.HasAttribute("mirror"))
                mirror = bool.Parse(elt.GetAttribute("mirror"));

            // Only "horizon" and "vertical" are recognised; any other value leaves modeRender
            // unchanged.
            if (elt.HasAttribute("render_mode"))
            {
                if (elt.GetAttribute("render_mode") == "horizon")
                    modeRender = ParticleRenderMode.HorizontalBillboard;
                else if (elt.GetAttribute("render_mode") == "vertical")
                    modeRender = ParticleRenderMode.VerticalBillboard;
            }
            // A positive stretch wins over render_mode: stretch="1" with render_mode="horizon"
            // gives Stretch.
            if (stretch > 0)
                modeRender = ParticleRenderMode.Stretch;
        }

        public override bool CreateChild(Effect owner)
        {
            GameObject obj = (GameObject) MonoBehaviour.Instantiate(EffManager.single.prefab[2]);

            var child = obj.GetComponent<ChildParticle>();
            child.Init(owner, this);
            // Always returns true.
            return true;
        }
    }
}
