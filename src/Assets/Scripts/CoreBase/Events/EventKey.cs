/*
 * Turns one XML element into a named event with a time, an easing mode (Alg), numbered command
 * strings and values, and optional unit filters. The constructor reads every attribute in two
 * passes. The first pass sizes the cmdN/valN arrays and the second fills the fields. Handlers are
 * stored by name in one static dictionary through RegisterRunable. Run looks up the handler under
 * this key and calls it with the unit and this EventKey, so the handler must be registered before
 * Run is called. The PassFilter overloads check a unit's attr, bone_type and x scale against the
 * filters.
 */
using UnityEngine;
using System.Xml;
using System.Collections.Generic;
using System.Globalization;

namespace EventSys
{
	/// <summary>
	/// Handler signature: the unit the event acts on (may be null) and the EventKey that carries
	/// its commands and values.
	/// </summary>
	public delegate void CallEvent(Transform transUnit, EventKey key); 
	//-------------------------------------------------------------------------
	//------------------------------------------------------------------------
	public class EventKey
	{
		public string key = "unknown";
		public int target = -1;
		public float time = 0;
		public string[] cmds;
		public float[] values;
		public Alg alg = Alg.Lin;
		public List<Stat.UnitAttr> attr = null;
		public float minScale = 0;
		public List<string> typeChar = null;
		public UnitSys.AniCat ani = 0;
		private CallEvent runable = null;
		
		public EventKey()
		{
		}
		//----------------
		public EventKey(XmlElement elt)
		{
			// First pass: each array gets length highest index + 1. For example, cmd0 and cmd3
			// give maxCmd 4, and cmds[1] and cmds[2] stay null.
			int maxCmd = 0;
			int maxVal = 0;
			for( int ii = 0; ii < elt.Attributes.Count; ii++ ){
				string ss = elt.Attributes[ii].Name;
				if( ss.IndexOf("cmd") == 0 ) {
					maxCmd = Mathf.Max(maxCmd, int.Parse(ss.Substring(3))+1);
				} else if( ss.IndexOf("val") == 0 ) {
					maxVal = Mathf.Max(maxVal, int.Parse(ss.Substring(3))+1);
				}
			}
			cmds = new string[maxCmd];
			values = new float[maxVal];

			// Second pass: any attribute not named below must be cmdN or valN, because its name
			// past the third character goes through int.Parse.
			for( int ii = 0; ii < elt.Attributes.Count; ii++ ){
				string ss = elt.Attributes[ii].Name;
				if( ss == "attr" ) {
					ReadFilter_Attr( elt.Attributes[ii].Value );
				} else if( ss == "min_scale" ) {
					ReadFilter_Scale( elt.Attributes[ii].Value );
				} else if( ss == "type" ) {
					ReadFilter_Type( elt.Attributes[ii].Value );
				} else if( ss == "key" ) {
					key = elt.Attributes[ii].Value;
					// A later alg attribute overwrites this Dec, so the result depends on
					// attribute order.
					if( key == "dash" )
						alg = Alg.Dec;
				} else if( ss == "time" ) {
					// InvariantCulture makes "0.5" parse the same on every device locale.
					time = float.Parse(elt.Attributes[ii].Value, CultureInfo.InvariantCulture);
				} else if( ss == "alg" ) {
					string v = elt.Attributes[ii].Value;
					if( v == "inc" ) alg = Alg.Inc;
					else if( v == "dec" ) alg = Alg.Dec;
					else if( v == "bnc" ) alg = Alg.Bnc;
					else alg = Alg.Lin;
				}
				else {
					int vvv = int.Parse( ss.Substring(3) );
					if( ss.IndexOf("cmd") == 0 ) {
						cmds[vvv] = elt.Attributes[ii].Value;
					} else if( ss.IndexOf("val") == 0 ) {
						values[vvv] = float.Parse(elt.Attributes[ii].Value, CultureInfo.InvariantCulture);
					}
				}
			} //~ ii
		}
		//---------
		static Dictionary<string, CallEvent> dicRunable = new Dictionary<string, CallEvent>();
		/// <summary>
		/// Lowercases the text and splits it on '/', so "Human/Orc" adds "human" and "orc". Each
		/// call appends to any list that already exists.
		/// </summary>
		public void ReadFilter_Type( string value )
		{
			char[] sep = { '/' };
			string[] vals = value.ToLower().Split(sep);
			foreach( string v in vals ) {
				if( typeChar == null ) {
					typeChar = new List<string>();
				}
				typeChar.Add( v );
			}
		}
		public void ReadFilter_Scale( string value )
		{
			minScale = float.Parse(value, CultureInfo.InvariantCulture);
		}
		/// <summary>
		/// Each name is matched case-insensitively against the enum names from None up to, but not
		/// including, Max. Names that match nothing are dropped, and attr keeps its previous value
		/// if nothing matches.
		/// </summary>
		public void ReadFilter_Attr( string value )
		{
			char[] sep = { '/' };
			string[] vals = value.ToLower().Split(sep);
			List<Stat.UnitAttr> targetAttr = new List<Stat.UnitAttr>();
			foreach( string v in vals ) {
				for( Stat.UnitAttr u = Stat.UnitAttr.None; u != Stat.UnitAttr.Max; u++ ) {
					if( u.ToString().ToLower() != v ) continue;
					targetAttr.Add( u );
				}
				if( targetAttr.Count > 0 )
					attr = targetAttr;
			}
		}
		public void Run( Transform transUnit = null )
		{
			// TryGetValue sets runable to null when the key is absent, which leads to the
			// log-and-return branch.
			dicRunable.TryGetValue( key, out runable );
			if( runable == null ) {
				Debug.LogError( "can not found runable '" + key + "'" );
				return;
			}
			runable( transUnit, this );
		}
		//---------
		static public bool PassFilter( Transform unit, List<Stat.UnitAttr> listAttr )
		{
			if( listAttr == null ) return true;
			if( unit == null ) return false;
			return PassFilter( unit.GetComponent<UnitSys.UnitBuilder>(), listAttr);
		}
		static public bool PassFilter( UnitSys.UnitBuilder unit, List<Stat.UnitAttr> listAttr )
		{
			if( listAttr == null ) return true;
			if( unit == null ) return false;
			foreach( Stat.UnitAttr attr in listAttr ) {
				if( attr == unit.attr ) return true;;
			}
			return false;
		}
		//---------
		public bool PassFilter( Transform unit )
		{
			// With no filters set, every unit passes, even a null one.
			if( attr == null && typeChar == null && minScale == 0 ) return true;
			if( unit == null ) return false;
			return PassFilter( unit.GetComponent<UnitSys.UnitBuilder>() );
		}
		/// <summary>
		/// Each filter that is set must pass. Within a filter, one matching entry is enough.
		/// typeChar holds lowercased text and is compared to bone_type exactly.
		/// </summary>
		public bool PassFilter( UnitSys.UnitBuilder unit )
		{
			if( attr == null && typeChar == null && minScale == 0 ) return true;
			if( unit == null ) return false;
			if( attr != null && attr.Count > 0 ) {
				bool passed = false;
				foreach( Stat.UnitAttr at in attr ) {
					if( at == unit.attr ) { passed = true; ; }
				}
				if( !passed ) return false;
			}
			if( typeChar != null && typeChar.Count > 0 ) {
				bool passed = false;
				foreach( string tc in typeChar ) {
					if( tc == unit.bone_type ) { passed = true; }
				}
				if( !passed ) return false;
			}
			if( minScale > 0 ) {
				// Abs counts mirrored units with a negative x scale at their size.
				if ( Mathf.Abs(unit.transform.localScale.x) < minScale ) return false;
			}
			return true;
		}

		//---------
		static public void RegisterRunable( string name, CallEvent runable )
		{
			// A name that is already taken, offered with a delegate not stored anywhere in the
			// dictionary, is refused with an error and the first handler stays. A delegate that is
			// already stored is ignored silently.
			if( dicRunable.ContainsKey( name ) && !dicRunable.ContainsValue( runable ) ) {
				Debug.LogError("Duplicated key used! " + name );
				return ;
			}
			if( !dicRunable.ContainsKey( name ) ) {
				dicRunable.Add( name, runable );
			}
		}
		//------
		static public void UnregisterRunable( string name )
		{
			// Removing a name that is absent does nothing.
			dicRunable.Remove( name );
		}

		///---------------
		private string getCmdStr {
			get { string ret = string.Empty;
				for( int ii = 0; ii < cmds.Length; ii++ ) ret += " " + cmds[ii];
				return ret; }
		}
		//----------------
		private string getValStr {
			get { string ret = string.Empty;
				for( int ii = 0; ii < values.Length; ii++ ) ret += " " + values[ii].ToString();
				return ret;
			}
		}
	}
}
