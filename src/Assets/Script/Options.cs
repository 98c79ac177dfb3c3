// Keys of the user options (Any.options) used by the chat.
public static class Options
{
	public enum OptionsKey
	{
		ChatAlarmHide = (int)Any.OptName.ChatAlarmHide,
	}
}
