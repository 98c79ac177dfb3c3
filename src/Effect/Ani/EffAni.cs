/*
 * Turns one animation element of an effect definition into a track. The track has a type chosen
 * from the element's name and a time-ordered list of EventKey entries read from its child
 * elements. A static name table is built by the first constructor call and shared by all tracks.
 * It maps the lowercase name suffix to the track type and to the attribute names whose numbers
 * fill each key's values. With an override attribute, the named virtual element from
 * EffTemplate.dicVirtual is read first, then the element itself, and both add keys to the same
 * list.
 */
using System.Collections.Generic;
using System.Xml;
using System.Globalization;
using UnityEngine;

using EventSys;

namespace EffectSys
{
    public class EffAni
    {
        /// <summary>
        /// Name-table entry: the track type and, in order, the attribute names whose floats fill
        /// EventKey.values for a key of that type.
        /// </summary>
        public struct Interpret
        {
            public AniType                  type;
            public List<string>             cmds;
            public List<string>             values;
        }
        /// <summary>
        /// Shared by every instance and filled once, on the first construction; keys are element
        /// names with their first three characters removed, lowercased.
        /// </summary>
        static Dictionary<string, Interpret> dicInter = null;

        /// <summary>
        /// Stays at AniType.Max if no name lookup succeeds for this element or its virtual parent.
        /// </summary>
        public AniType                  type = AniType.Max;
        public bool                     loop;
        public bool                     after_trace;
        public bool                     added_time_offset;
        /// <summary>
        /// Starts true and is cleared only by loop="true"; loop="endable" turns looping on while
        /// leaving this true.
        /// </summary>
        public bool                     endable = true;
        /// <summary>
        /// Kept sorted by ascending time as keys are inserted; keys with equal times stay in
        /// document order.
        /// </summary>
        public List<EventKey>           listKey = new List<EventKey>();

        public float                    loopLength;//Total length of the animation
        /// <summary>
        /// Set from every Option child's target attribute, empty when the attribute is missing;
        /// used as the key into EffTemplate.dicTimeOffset.
        /// </summary>
        public string                   target = string.Empty;

        /// <summary>
        /// The virtual element is read before this one, so its keys enter listKey first. This
        /// element's own name and Option children then overwrite type, target and the loop flags.
        /// </summary>
        public EffAni(XmlElement elt)
        {
            if(dicInter == null)
            {
                dicInter = new Dictionary<string, Interpret>();

                // Each entry maps the suffix after a three-character prefix to a type; for example
                // "AniPos" becomes "pos", whose keys read the x, y and z attributes into
                // values[0..2].
                Interpret inter;
                inter = new Interpret();
                inter.type = AniType.Pos;
                inter.values = new List<string>();
                inter.values.Add("x");
                inter.values.Add("y");
                inter.values.Add("z");
                dicInter.Add("pos", inter);
                inter = new Interpret();
                inter.type = AniType.PosX;
                inter.values = new List<string>();
                inter.values.Add("x");
                dicInter.Add("posx", inter);
                inter = new Interpret();
                inter.type = AniType.PosY;
                inter.values = new List<string>();
                inter.values.Add("y");
                dicInter.Add("posy", inter);
                inter = new Interpret();
                inter.type = AniType.PosZ;
                inter.values = new List<string>();
                inter.values.Add("z");
                dicInter.Add("posz", inter);

                inter = new Interpret();
                inter.type = AniType.Scale;
                inter.values = new List<string>();
                inter.values.Add("x");
                inter.values.Add("y");
                inter.values.Add("z");
                dicInter.Add("scale", inter);
                inter = new Interpret();
                inter.type = AniType.ScaleX;
                inter.values = new List<string>();
                inter.values.Add("x");
                dicInter.Add("scalex", inter);
                inter = new Interpret();
                inter.type = AniType.ScaleY;
                inter.values = new List<string>();
                inter.values.Add("y");
                dicInter.Add("scaley", inter);
                inter = new Interpret();
                inter.type = AniType.ScaleZ;
                inter.values = new List<string>();
                inter.values.Add("z");
                dicInter.Add("scalez", inter);

                inter = new Interpret();
                inter.type = AniType.Rot;
                inter.values = new List<string>();
                inter.values.Add("x");
                inter.values.Add("y");
                inter.values.Add("z");
                // Rotation keys carry four values, with angle read last into values[3].
                inter.values.Add("angle");
                dicInter.Add("rot", inter);

                inter = new Interpret();
                inter.type = AniType.Rate;
                inter.values = new List<string>();
                inter.values.Add("rate");
                dicInter.Add("rate", inter);

                inter = new Interpret();
                inter.type = AniType.Alpha;
                inter.values = new List<string>();
                inter.values.Add("a");
                dicInter.Add("alpha", inter);

                inter = new Interpret();
                inter.type = AniType.UV;
                inter.values = new List<string>();
                inter.values.Add("u");
                inter.values.Add("v");
                dicInter.Add("uv", inter);

                inter = new Interpret();
                inter.type = AniType.TexScale;
                inter.values = new List<string>();
                inter.values.Add("x");
                inter.values.Add("y");
                dicInter.Add("texscale", inter);
                inter = new Interpret();
                inter.type = AniType.TexOffset;
                inter.values = new List<string>();
                inter.values.Add("x");
                inter.values.Add("y");
                dicInter.Add("texoffset", inter);

                inter = new Interpret();
                inter.type = AniType.Active;
                inter.values = new List<string>();
                inter.values.Add("active");
                dicInter.Add("active", inter);

                inter = new Interpret();
                // The event entry has no values list; event keys read numbered cmd and val
                // attributes instead.
                inter.type = AniType.Event;
                dicInter.Add("event", inter);
            }

            _InheritFrom(elt);
            _ReadFrom(elt);
        }
        ///<summary>Inherit another element if there is virtual effect</summary>
        protected void _InheritFrom(XmlElement elt)
        {
            // The override name is lowercased to match how EffTemplate stores virtual elements, so
            // override="AniPos" finds "Virtual_AniPos". Only _ReadFrom runs on the virtual
            // element, so an override attribute on it is not followed.
            if (elt.HasAttribute("override"))
            {
                XmlElement virtualElt;
                if (EffTemplate.dicVirtual.TryGetValue(elt.GetAttribute("override").ToLower(), out virtualElt))
                    _ReadFrom(virtualElt);
                else
                    Debug.LogError("can not found virtual effect '" + elt.GetAttribute("override") + "'");
            }
        }

        private void _ReadFrom(XmlElement elt)
        {
            Interpret inter;
            string name = elt.Name;
           
            //virtual effect name, such as "Virtual_Box"
            if (elt.Name.IndexOf("Virtual_")>-1)
            {
                // Takes the part between the first and second underscore, so "Virtual_AniPosX" is
                // looked up as "AniPosX".
                char[] parser = { '_' };
                string[] name1 = elt.Name.Split(parser);
                name = name1[1];
            }
            // Drops the first three characters and lowercases, so "AniScaleY" becomes "scaley"; a
            // name shorter than three characters throws.
            if (!dicInter.TryGetValue(name.Substring(3).ToLower(), out inter))
            {
                Debug.LogError("can not found ani name '" + elt.Name + "'");
                // Returning here leaves type, listKey and loopLength as they were.
                return;
            }
            type = inter.type;

            // Only element children, in document order; order matters because an Option changes
            // the offset applied to keys after it.
            XmlNodeList childList = elt.SelectNodes("*");
            // Local to this call, so an offset from the virtual element's Option does not carry
            // over to this element's keys.
            float timeOffset = 0;

            foreach (XmlElement childElem in childList)
            {
                if (childElem.Name == "Option")
                {
                    target = childElem.GetAttribute("target");
                    if (target.Length > 0)
                    {
                        float oldOffset = timeOffset;

                        // An unknown target sets timeOffset to 0, because TryGetValue writes the
                        // default on failure.
                        EffTemplate.dicTimeOffset.TryGetValue(target.ToLower(), out timeOffset);
                        // Only a growing offset is pushed onto keys already read, including those
                        // from the virtual element. Example: keys at 0 and 1 followed by an Option
                        // whose target maps to 0.5 become 0.5 and 1.5, and later keys also get 0.5
                        // added.
                        float offset = timeOffset - oldOffset;
                        if (offset > 0)
                        {
                            foreach (EventKey key in listKey)
                                key.time = key.time + offset;
                        }
                    }

                    if (childElem.HasAttribute("loop"))
                    {
                        if (childElem.GetAttribute("loop") == "endable")
                        {
                            loop = true;
                        }
                        else
                        {
                            // Any value other than "endable" must read as true or false, or
                            // bool.Parse throws.
                            loop = bool.Parse(childElem.GetAttribute("loop"));
                            if (loop)
                                endable = false;
                        }
                    }
                    if (childElem.HasAttribute("after_trace"))
                        after_trace = bool.Parse(childElem.GetAttribute("after_trace"));
                }
                else
                {
                    EventKey key = new EventKey();

                    key.time = 0;
                    // On a missing or unreadable time, TryParse leaves 0, so the key sits at the
                    // current offset.
                    if (!float.TryParse(childElem.GetAttribute("time"), NumberStyles.Float, CultureInfo.InvariantCulture, out key.time))
                        Debug.LogError("can not read ani time");
                    key.time += timeOffset;

                    // GetAttribute returns an empty string when the attribute is absent, so an
                    // unnamed key has key "".
                    key.key = childElem.GetAttribute("key");
                    string algstr = childElem.GetAttribute("alg");
                    // Unknown or missing alg values fall back to Alg.Lin.
                    if (algstr == "inc")
                        key.alg = Alg.Inc;
                    else if (algstr == "dec")
                        key.alg = Alg.Dec;
                    else if (algstr == "bnc")
                        key.alg = Alg.Bnc;
                    else
                        key.alg = Alg.Lin;

                    if (type == AniType.Event)
                    {
                        // The first pass sizes the arrays from the highest index seen: cmd0, cmd2
                        // and val1 give three cmds and two values, leaving cmds[1] null and unset
                        // values at 0.
                        int cmdCount = 0;
                        int valueCount = 0;
                        for (int i = 0; i < childElem.Attributes.Count; ++i)
                        {
                            string name2 = childElem.Attributes[i].Name;
                            if (name2.IndexOf("cmd") == 0)
                            {
                                cmdCount = Mathf.Max(cmdCount, int.Parse(name2.Substring(3)) + 1);
                            }
                            else if (name2.IndexOf("val") == 0)
                            {
                                valueCount = Mathf.Max(valueCount, int.Parse(name2.Substring(3)) + 1);
                            }
                        }
                        key.cmds = new string[cmdCount];
                        key.values = new float[valueCount];
                        for (int i = 0; i < childElem.Attributes.Count; ++i)
                        {
                            string name2 = childElem.Attributes[i].Name;
                            // Skipping these before the index parse matters: every remaining
                            // attribute other than attr, min_scale and type must have an integer
                            // after its first three characters, or int.Parse throws.
                            if (name2 == "key" || name2 == "time" || name2 == "alg")
                                continue;

                            if (name2 == "attr")
                            {
                                // These three go to the key's filter readers instead of filling
                                // cmds or values.
                                key.ReadFilter_Attr(childElem.Attributes[i].Value);
                                continue;
                            }
                            else if (name2 == "min_scale")
                            {
                                key.ReadFilter_Scale(childElem.Attributes[i].Value);
                                continue;
                            }
                            else if (name2 == "type")
                            {
                                key.ReadFilter_Type(childElem.Attributes[i].Value);
                                continue;
                            }
                            int idx = int.Parse(name2.Substring(3));
                            if (name2.IndexOf("cmd") == 0)
                            {
                                key.cmds[idx] = childElem.Attributes[i].Value;
                            }
                            else if (name2.IndexOf("val") == 0)
                            {
                                key.values[idx] = float.Parse(childElem.Attributes[i].Value, CultureInfo.InvariantCulture);
                            }
                        }
                    }
                    else
                    {
                        int idx = 0;
                        // One slot per attribute name in the type's table entry.
                        key.values = new float[inter.values.Count];
                        foreach (string e in inter.values)
                        {
                            key.values[idx] = 0;
                            // A missing or unreadable attribute logs errors and leaves its slot at
                            // 0, so a pos key without z still gets three values.
                            if (!float.TryParse(childElem.GetAttribute(e), NumberStyles.Float, CultureInfo.InvariantCulture, out key.values[idx]) )
                            {
                                Debug.LogError("can not read ani value(" + e + ":" + idx + ")");
                                Debug.LogError("type = " + type);
                                Debug.LogError("target = " + target);
                            }
                            ++idx;
                        }
                    }
                    //按序插入动画，排序可以直接用List的系统方法
                    bool isInsert = false;
                    // Inserts before the first key with a strictly later time, keeping the list
                    // sorted; a key with an equal time lands after the existing ones.
                    for (int i = 0; i < listKey.Count; ++i)
                    {
                        if (listKey[i].time > key.time)
                        {
                            listKey.Insert(i, key);
                            isInsert = true;
                            break;
                        }
                    }
                    if (!isInsert)
                        listKey.Add(key);
                }
            }
            //make anim for loop
            loopLength = listKey[listKey.Count - 1].time - listKey[0].time;
        }
    }
}
