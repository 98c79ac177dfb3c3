/*
 * Loads the buff-effect sheet from a tab-separated table file into a dictionary keyed by effect
 * ID. Each entry carries a duration, an effect name and up to three type/value pairs read from the
 * Type0..Type2 and Value0..Value2 columns.
 */
namespace JDict {
	using System.Collections.Generic;
	using UtilSys;
	using System;
	using System.Globalization;
	
	public class JDictBuffEffect {
		public Dictionary<string, JDictBuffEffectInfo>	m_dicBuffEffect	= new Dictionary<string, JDictBuffEffectInfo>();
		
		public JDictBuffEffect() {
		}
		public string					ShowDataCount	()
		{
			return	m_dicBuffEffect.Count.ToString() + " buff effects loaded";
		}
		// -----------------------------------------------------------------------------------------------------------
		public bool				LoadInfo	( string path )
		{
			List<List<Dictionary<string, string>>>	ListTBL;
			List<string> ls = new List<string>();
			ls.Add( "xls.BuffEffect" );
			if( !JUtil.ReadTabTxt( path, ls, out ListTBL ) ) return false;
			
			int n = 0;
			foreach( Dictionary<string, string> D in ListTBL[0] ) {
				JDictBuffEffectInfo info = new JDictBuffEffectInfo();
				
				info.m_strID			= D["ID"];
				info.m_fTimeLength	= float.Parse( D["Time"], CultureInfo.InvariantCulture );
				info.m_strEffectName	= D["Effect"];
				
				// Reads slots 0 to 2 in order and stops at the first negative Type, so a -1 in
				// Type1 keeps only slot 0; Value is parsed only for slots that are kept.
				for( int i=0; i<3; ++i ) {
					JDictEffective ect = new JDictEffective();
					
					ect.m_nType		= int.Parse( D["Type"+ i] );
					
					if( ect.m_nType < 0 ) break;
					
					ect.m_fValue	= float.Parse( D["Value"+ i], CultureInfo.InvariantCulture );
					
					info.listEffectiveness.Add( ect );
				}
				
				++n;
				
				m_dicBuffEffect.Add(info.m_strID, info);
			}
			
			return true;
		}
	}
}
