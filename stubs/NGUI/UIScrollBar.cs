// Stand-in for the NGUI library: UIScrollBar, a slider that scrolls a view.

public class UIScrollBar : UISlider
{
}
