namespace JNetSys
{
	// Scene state that the chat client compares with SceneMgr.GetState(): the battle is rendering.
	public enum ESCENE_STATE
	{
		RENDER = (int)SceneSys.SceneMgr.EState.Battle,
	}
}
