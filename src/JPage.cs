namespace SceneSys
{
	// The live page manager of the scene, set when it wakes up.
	public static class JPage
	{
		public static GUIPageMgr obj;
	}
}
