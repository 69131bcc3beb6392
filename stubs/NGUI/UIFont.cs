// Stand-in for the NGUI library: UIFont, a bitmap font.
using UnityEngine;

public class UIFont : MonoBehaviour
{
}
