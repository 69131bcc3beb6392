// Stand-in for the NGUI library: UICamera, which turns input into NGUI's messages to UI objects.
// This is the project's modified UICamera: the navigation axes are NBInputManager axes.
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Holds the selected object and sends NGUI's messages (OnSelect, OnHover, OnPress, OnClick) with
/// SendMessage. The first enabled UICamera is the event handler: while the keyboard is in use, a
/// submit key pressed and released sends OnPress(true), OnPress(false) and OnClick to the selected
/// object, and a navigation axis leaving zero sends OnKey(arrow key) to it (a slider steps its
/// value, a key navigation moves the selection). The host delivers pointer clicks and selections through <see cref="HostClick"/> and
/// <see cref="HostSelect"/>.
/// </summary>
public class UICamera : MonoBehaviour
{
	public enum ControlScheme
	{
		Mouse,
		Touch,
		Controller,
	}

	#region Static state
	public static UICamera current;
	public static Camera currentCamera;
	public static ControlScheme currentScheme = ControlScheme.Mouse;

	private static List<UICamera> m_enabledCameras = new List<UICamera>();
	private static GameObject m_selected;
	private static GameObject m_hovered;
	#endregion

	#region Settings
	public bool useMouse = true;
	public bool useTouch = true;
	public bool useKeyboard = true;

	public KeyCode submitKey0 = KeyCode.Return;
	public KeyCode submitKey1 = KeyCode.JoystickButton0;
	public KeyCode cancelKey0 = KeyCode.Escape;
	public KeyCode cancelKey1 = KeyCode.JoystickButton0 + 1;

	public NBInputManager.EAxis[] horizontalAxisName = new NBInputManager.EAxis[] { NBInputManager.EAxis.leftStickHorizontal };
	public NBInputManager.EAxis[] verticalAxisName = new NBInputManager.EAxis[] { NBInputManager.EAxis.leftStickVertical };
	#endregion

	private GameObject m_pressed;
	private float m_horizontal;
	private float m_vertical;

	/// <summary>
	/// The first enabled UICamera, which processes input; null when none is enabled.
	/// </summary>
	public static UICamera eventHandler
	{
		get { return m_enabledCameras.Count > 0 ? m_enabledCameras[0] : null; }
	}

	/// <summary>
	/// Setting it sends OnSelect(false) to the old object and OnSelect(true) to the new one.
	/// </summary>
	public static GameObject selectedObject
	{
		get { return m_selected; }
		set
		{
			if (m_selected == value)
			{
				return;
			}
			GameObject old = m_selected;
			m_selected = value;
			Notify(old, "OnSelect", false);
			Notify(value, "OnSelect", true);
		}
	}

	#region Host API
	/// <summary>
	/// What the camera does on a click on <paramref name="go"/>: OnHover(true) (OnHover(false) to
	/// the object hovered before), OnPress(true), selection of the object, OnPress(false), OnClick.
	/// Nothing happens while no UICamera is enabled (UI input off).
	/// </summary>
	public static void HostClick(GameObject go)
	{
		if (eventHandler == null)
		{
			return;
		}
		if (m_hovered != go)
		{
			Notify(m_hovered, "OnHover", false);
			m_hovered = go;
			Notify(go, "OnHover", true);
		}
		Notify(go, "OnPress", true);
		selectedObject = go;
		Notify(go, "OnPress", false);
		Notify(go, "OnClick", null);
	}

	/// <summary>
	/// What the camera does when navigation selects <paramref name="go"/>: sets the selected object.
	/// Nothing happens while no UICamera is enabled (UI input off).
	/// </summary>
	public static void HostSelect(GameObject go)
	{
		if (eventHandler == null)
		{
			return;
		}
		selectedObject = go;
	}
	#endregion

	protected void Awake()
	{
		if (current == null)
		{
			current = this;
		}
		if (currentCamera == null)
		{
			currentCamera = GetComponent<Camera>();
		}
	}

	protected void OnEnable()
	{
		m_enabledCameras.Add(this);
	}

	protected void OnDisable()
	{
		m_enabledCameras.Remove(this);
		m_pressed = null;
	}

	protected void Update()
	{
		if (this != eventHandler || !useKeyboard)
		{
			return;
		}
		if (Input.GetKeyDown(submitKey0) || Input.GetKeyDown(submitKey1))
		{
			m_pressed = m_selected;
			Notify(m_pressed, "OnPress", true);
		}
		else if (m_pressed != null && !Input.GetKey(submitKey0) && !Input.GetKey(submitKey1))
		{
			GameObject pressed = m_pressed;
			m_pressed = null;
			Notify(pressed, "OnPress", false);
			if (pressed == m_selected)
			{
				Notify(pressed, "OnClick", null);
			}
		}
		m_horizontal = Navigate(horizontalAxisName, m_horizontal, KeyCode.RightArrow, KeyCode.LeftArrow);
		m_vertical = Navigate(verticalAxisName, m_vertical, KeyCode.UpArrow, KeyCode.DownArrow);
	}

	/// <summary>
	/// Sends OnKey(positive or negative) to the selected object when the axes' sum leaves zero;
	/// returns the sum.
	/// </summary>
	private static float Navigate(NBInputManager.EAxis[] axes, float last, KeyCode positive, KeyCode negative)
	{
		float sum = 0f;
		foreach (NBInputManager.EAxis axis in axes)
		{
			sum += NBInputManager.GetAxis(axis);
		}
		if (sum != 0f && last == 0f)
		{
			Notify(m_selected, "OnKey", sum > 0f ? positive : negative);
		}
		return sum;
	}

	private static void Notify(GameObject go, string message, object arg)
	{
		if (go != null && go.activeInHierarchy)
		{
			go.SendMessage(message, arg, SendMessageOptions.DontRequireReceiver);
		}
	}
}
