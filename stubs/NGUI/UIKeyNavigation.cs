// Stand-in for the NGUI library: UIKeyNavigation, the objects a controller moves the selection to.
using UnityEngine;

public class UIKeyNavigation : MonoBehaviour
{
	public GameObject onUp;
}
