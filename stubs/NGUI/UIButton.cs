// Stand-in for the NGUI library: UIButton (the game uses its own NB_UIButton for behaviour).

public class UIButton : UIWidgetContainer
{
}
