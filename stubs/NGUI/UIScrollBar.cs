// Stand-in for the NGUI library (Tasharen): UIScrollBar, a slider that shows a scroll view's position.
public class UIScrollBar : UISlider
{
}
