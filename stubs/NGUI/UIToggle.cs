// Stand-in for the NGUI library (Tasharen): UIToggle, an on/off control (check box, tab).
public class UIToggle : UIWidgetContainer
{
	public bool value { get; set; }
}
