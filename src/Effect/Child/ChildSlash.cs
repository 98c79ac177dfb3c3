using UnityEngine;

namespace EffectSys
{
	// Slash part: an arc from angleStart to angleEnd with inner radius 'inner'
	public class ChildSlash : EffChild
	{
		public EffSlash slash;

		public void Init(Effect owner, EffSlash obj)
		{
			base.Init(owner, obj);
			slash = obj;
		}
	}
}
