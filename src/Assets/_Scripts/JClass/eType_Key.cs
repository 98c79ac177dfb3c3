namespace JClass
{
	// Compass keys shown in the upper menu
	public enum EKeyType
	{
		eKeyAdv = 0,
		eKeyBoss,
		eKeyPVP,
		eKeyWeekly,
	}
}
