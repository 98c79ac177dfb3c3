using UnityEngine;
using System.Net.Sockets;


using JEvtSys;


/// <summary>
/// 네트워크 서브시스템
/// </summary>

namespace JNetSys
{
	/// <summary>
	/// Value type: assigning or passing it copies both fields, so changes to a copy stay local.
	/// </summary>
	public struct HeavyPacket
	{
		public string name;
		public float  time;
	}
}
