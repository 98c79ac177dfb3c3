/*
 * Parses an effect definition XML string into a reusable template and builds live effects from it.
 * The constructor walks the root's child elements once, in document order, and sorts them by name
 * into virtual elements, named colours and floats, options, child object descriptions and
 * animation tracks. Virtual elements sit in a static table that is filled and cleared within each
 * constructor call, so only elements parsed later in the same document can use them. CreateEff
 * instantiates the manager's effect prefab and initialises it, then lets each object description
 * add its child, then attaches the animation tracks.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Xml;
using UnityEngine;
using UnitAttr = Stat.UnitAttr;

namespace EffectSys
{
    public class EffTemplate
    {
        public string name = "unknown";
        public bool ignoreTimeScale;
        public int layer;

        private List<EffObj> listObj = new List<EffObj>();
        private List<EffAni> listAni = new List<EffAni>();
        public Dictionary<string, Vector3> dicColor = new Dictionary<string, Vector3>();
        public Dictionary<string, float> dicFloat = new Dictionary<string, float>();



        /// <summary>
        /// The name is lowercased; LoadXml throws on malformed XML.
        /// </summary>
        public EffTemplate(string nameSet, string strEff)
        {
            name = nameSet.ToLower();
            XmlDocument xml = new XmlDocument();
            xml.LoadXml(strEff);
            XmlElement xmlElem = xml.DocumentElement;

            XmlNodeList createList = xmlElem.SelectNodes("*");
            // Clearing first keeps entries from a previously parsed template out of this one's
            // lookups.
            dicVirtual.Clear();
            dicTimeOffset.Clear();
            foreach (XmlElement elem in createList)
            {
                string elemName = elem.Name;

                int pos = elemName.IndexOf("Virtual_");

                if (pos > -1)
                {
                    // Removes the eight-character prefix and lowercases, so "Virtual_AniPos" is
                    // stored as "anipos"; a duplicate name logs an error and the first element is
                    // kept.
                    elemName = elemName.Substring(8).ToLower();
                    if (dicVirtual.ContainsKey(elemName))
                        Debug.LogError("already exist virtual '" + elemName + "'");
                    else
                        dicVirtual.Add(elemName, elem);
                    // Virtual elements are only stored, never built into objects or tracks, and
                    // must come before any element that overrides them.
                    continue;
                }

                pos = elemName.IndexOf("Color_");
                if (pos > -1)
                {
                    elemName = elemName.Substring(6).ToLower();
                    if (dicColor.ContainsKey(elemName))
                        Debug.LogError("already exist color '" + elemName + "'");
                    else
                    {
                        // Channels left out stay at 1, so an element with only r="0.5" gives (0.5,
                        // 1, 1).
                        Vector3 v = Vector3.one;
                        if (elem.HasAttribute("r"))
                            v.x = float.Parse(elem.GetAttribute("r"), CultureInfo.InvariantCulture);
                        if (elem.HasAttribute("g"))
                            v.y = float.Parse(elem.GetAttribute("g"), CultureInfo.InvariantCulture);
                        if (elem.HasAttribute("b"))
                            v.z = float.Parse(elem.GetAttribute("b"), CultureInfo.InvariantCulture);
                        dicColor.Add(elemName, v);
                    }
                    continue;
                }

                pos = elemName.IndexOf("Float_");
                if (pos > -1)
                {
                    elemName = elemName.Substring(6).ToLower();
                    if (dicFloat.ContainsKey(elemName))
                        Debug.LogError("already exist float '" + elemName + "'");
                    else
                        dicFloat.Add(elemName, float.Parse(elem.GetAttribute("value"), CultureInfo.InvariantCulture));

                    continue;
                }

                switch (elemName)
                {
                    // Names are matched exactly and case-sensitively; anything unmatched falls to
                    // the default branch.
                    case "Option":
                        if (elem.HasAttribute("IgnoreTimeScale"))
                            ignoreTimeScale = bool.Parse(elem.GetAttribute("IgnoreTimeScale"));

                        if (elem.HasAttribute("Layer"))
                            layer = int.Parse(elem.GetAttribute("Layer"));
                        break;
                    case "Empty":
                        {
                            var obj = new EffObj(this, elem);
                            listObj.Add(obj);
                        }
                        break;

                    case "Plane":
                        {
                            var obj = new EffPlane(this, elem);
                            listObj.Add(obj);
                        }
                        break;

                    case "Billboard":
                        {
                            var obj = new EffBill(this, elem);
                            listObj.Add(obj);
                        }
                        break;

                    case "Particle":
                        {
                            var obj = new EffParticle(this, elem);
                            listObj.Add(obj);
                        }
                        break;

                    case "Trailer":
                        {
                            var obj = new EffTrail(this, elem);
                            listObj.Add(obj);
                        }
                        break;
                    case "Slash":
                        {
                            var obj = new EffSlash(this, elem);
                            listObj.Add(obj);
                        }
                        break;
                    case "Mesh":
                        {
                            var obj = new EffMesh(this, elem);
                            listObj.Add(obj);
                        }
                        break;
                    case "Line":
                        {
                            var obj = new EffLine(this, elem);
                            listObj.Add(obj);
                        }
                        break;
                    case "Ring":
                        {
                            var obj = new EffRing(this, elem);
                            listObj.Add(obj);
                        }
                        break;
                    default:
                        // Any element whose name starts with "Ani" becomes a track, with its type
                        // taken from the rest of the name.
                        if (elem.Name.IndexOf("Ani") == 0)
                        {
                            EffAni ani = new EffAni(elem);
                            // A track is kept only with at least two keys, except Active and Event
                            // tracks, which are kept with any count; an AniPos with one key is
                            // dropped.
                            if (ani.listKey.Count > 1 || ani.type == AniType.Active || ani.type == AniType.Event)
                                listAni.Add(ani);
                        }
                        else
                            Debug.LogError("Strange element '" + elem.Name + "'");
                        break;
                }
            }
            // Cleared again so the static tables hold nothing once parsing ends.
            dicVirtual.Clear();
            dicTimeOffset.Clear();
        }

        /// <summary>
        /// Static and shared by all templates; it holds data only while a constructor runs.
        /// </summary>
        public static Dictionary<string, XmlElement> dicVirtual = new Dictionary<string,XmlElement>();
        /// <summary>
        /// Time offsets by lowercase target name, read by EffAni when an Option target is set;
        /// cleared at both ends of each constructor.
        /// </summary>
        public static Dictionary<string, float> dicTimeOffset = new Dictionary<string, float>();

        /// <summary>
        /// Same as the overload below, with UnitAttr.None.
        /// </summary>
        public Effect CreateEff(int uid, Vector3 pos)
        {
            return CreateEff(uid, pos, UnitAttr.None);
        }
        public Effect CreateEff(int uid, Vector3 pos, UnitAttr attr)
        {
            GameObject eObj = MonoBehaviour.Instantiate(EffManager.single.effect) as GameObject;
            Effect obj = eObj.GetComponent<Effect>();
            // Attribute and template are set before Init; children are then created, and the
            // tracks are attached last.
            obj.attrExtern = attr;
            obj.template = this;

            //create child effect
            obj.Init(uid, pos);
            foreach (EffObj child in listObj)
                child.CreateChild(obj);
            // Passes the template's own list by reference.
            obj.Attach(ref listAni);

            return obj;
        }


        /// <summary>
        /// Builds an effect bound to a unit's transform with a target force; attrExtern is not set
        /// in this overload.
        /// </summary>
        public Effect CreateEff(int uid, Transform transUnit, int tarForce)
        {
            GameObject eObj = MonoBehaviour.Instantiate(EffManager.single.effect) as GameObject;
            Effect obj = eObj.GetComponent<Effect>();
            obj.template = this;

            obj.force_target = tarForce;

            //create child effect
            obj.Init(uid, transUnit);
            foreach (EffObj child in listObj)
                child.CreateChild(obj);
            obj.Attach(ref listAni);

            return obj;
        }
        //搜索使用的EventKey，Key的名字为hit_target和buff_target
        public void GetHitBuffKeyList(out List<EventSys.EventKey> listKey)
        {
            // A new list on each call, empty when no Event track has hit_target or buff_target
            // keys; the entries are the template's own key objects.
            listKey = new List<EventSys.EventKey>();
            foreach (EffAni ani in listAni)
            {
                if (ani.type != AniType.Event)
                    continue;

                foreach (EventSys.EventKey eventKey in ani.listKey)
                {
                    if (eventKey.key != "hit_target" && eventKey.key != "buff_target")
                        continue;

                    listKey.Add(eventKey);
                }
            }
        }
    }
}
