// Stand-in for the NGUI library: UIWidgetContainer, the base of grids and controls.
using UnityEngine;

public abstract class UIWidgetContainer : MonoBehaviour
{
}
