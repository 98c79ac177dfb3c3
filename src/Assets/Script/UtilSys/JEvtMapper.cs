/*
 * Dispatches events by integer ID: a subclass fills m_jevtMapper with handlers in
 * InitializeJEvtMapper, and lookups return null for unregistered IDs.
 */
using System.Collections.Generic;
using UnityEngine;

using JEvtSys;
using UtilSys;

namespace UtilSys
{
	public abstract class JEvtMapper 
	{
		protected delegate JError	EvtFun(JEvent jEvt);
		protected  Dictionary<int, EvtFun> m_jevtMapper = new Dictionary<int, EvtFun>();

		/// <summary>
		/// Runs before the subclass constructor body, so the override cannot rely on state that
		/// body sets.
		/// </summary>
		protected JEvtMapper()
		{
			InitializeJEvtMapper ();
		}

		public bool IsRegistered(int nEvtID)
		{
			return m_jevtMapper.ContainsKey (nEvtID);
		}

		protected EvtFun GetEvtHandler(int nEvtID)
		{
			EvtFun fun;
			if (m_jevtMapper.TryGetValue (nEvtID, out fun) == false) {
				return null;
			}
			return fun;
		}
		
		protected abstract void	InitializeJEvtMapper();
	}
}
