// Stand-in for the NGUI library (Tasharen): UISlider, a progress bar the user can drag.
public class UISlider : UIProgressBar
{
}
