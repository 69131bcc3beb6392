/*
 * Maps a fixed set of logical gamepad buttons and axes onto keyboard keys, joystick buttons and
 * Unity input-manager axis names, and puts every query behind a priority level. The static
 * constructor builds the list of all joystick axis names and scans the connected joystick names to
 * choose a layout. It then calls one Init method, which fills m_buttons and m_axes with NBButton
 * and NBAxis objects. Callers register NBInput instances, and the highest registered inputPriority
 * becomes the current priority; any query made with a lower priority returns false or 0. The
 * inputEnabled flag switches every query off at once.
 */
using UnityEngine;
using System.Collections.Generic;

public static class NBInputManager {
	//-------------------------------------------------------------------------
	//PUBLIC ENUMS
	//-------------------------------------------------------------------------	
	public enum EAxis{
		/// <summary>
		/// Each value's integer is an index into m_axes, and the array is sized from NumberOf.
		/// NumberOf is therefore the count of real axes (8) and is not itself a valid index.
		/// </summary>
		dPadHorizontal = 0,
		dPadVertical,
		leftStickHorizontal,
		leftStickVertical,
		rightStickHorizontal,
		rightStickVertical,
		LeftTrigger,
		RightTrigger,
		// NOTE: This entry must be last
		NumberOf
	}
	
	/// <summary>
	/// Values index m_buttons the same way. NumberOf (8) sizes the array and must not be passed to
	/// the lookups, because m_buttons[8] lies past the end.
	/// </summary>
	public enum EButton{
		Start = 0,
		FaceButtonDown,
		FaceButtonLeft,
		FaceButtonRight,
		FaceButtonUp,
		Select,
		LeftShoulderButton,
		RightShoulderButton,
		// NOTE: This entry must be last
		NumberOf
	}
	
	/// <summary>
	/// Queries compare these by integer value, so declaration order is the ranking. P99_Highest has
	/// no explicit value and follows P09_DialogHigh, so it is 10, not 99. It is the largest value
	/// and the default for every query, so a default query passes the priority gate whenever input
	/// is enabled.
	/// </summary>
	public enum EInputPriority
	{
		P00_None = 0,
		P01_GameLow,
		P02_GameMed,
		P03_GameHigh,
		P04_MenuLow,
		P05_MenuMed,
		P06_MenuHigh,
		P07_DialogLow,
		P08_DialogMed,
		P09_DialogHigh,
		P99_Highest,
	}
	
	/// <summary>
	/// Set by controller detection in the static constructor. It stays NONE when no joystick name
	/// matches, and in that case the PS3 layout is used.
	/// </summary>
	public enum EControllerType
	{
		NONE = 0,
		PS4,
		XBOX_360,
		XBOX_ONE
	}
	
	/// <summary>
	/// JoystickAll (0) selects the KeyCode range that reads any joystick. Joystick1 to Joystick4 (1
	/// to 4) line up with detection index plus one, so a controller at GetJoystickNames index 0
	/// maps to Joystick1. Max (5) bounds the axis-name loop.
	/// </summary>
	public enum EJoystickType
	{
		JoystickAll = 0,
		Joystick1,
		Joystick2,
		Joystick3,
		Joystick4,
		Max
	}
	
	/// <summary>
	/// Twelve axis slots per joystick, with Max (12) bounding the name loop. The enum names
	/// themselves become part of the strings passed to Input.GetAxis, so renaming a value changes
	/// the axis name that is looked up.
	/// </summary>
	public enum EInputManagerAxis
	{
		axies_X = 0,
		axies_Y,
		axies_3,
		axies_4,
		axies_5,
		axies_6, 
		axies_7,
		axies_8,
		axies_9,
		axies_10,
		axies_11,
		axies_12,
		Max
	}
	
	/// <summary>
	/// Offsets added to a joystick's Button0 KeyCode; for example, button_14 with Joystick2 gives
	/// Joystick2Button14. Max is 15.
	/// </summary>
	public enum EInputManagerButtons
	{
		button_0 = 0,
		button_1,
		button_2,
		button_3,
		button_4,
		button_5,
		button_6,
		button_7,
		button_8,
		button_9,
		button_10,
		button_11,
		button_12,
		button_13,
		button_14,
		Max
	}
	
	//-------------------------------------------------------------------------
	//STATIC CREATION
	//-------------------------------------------------------------------------
	public static List<string> axesNames;
    /// <summary>
    /// Runs once before the class is first used. C# runs the static field initializers further down
    /// first, so m_registeredInputs already holds a 32-slot array and currentController is NONE
    /// when this body starts.
    /// </summary>
    static NBInputManager()
    {
        // Filled with every joystick type crossed with every axis slot: 5 times 12 gives 60 names.
        // The list runs in that order, starting with "JoystickAll axies_X" and ending with
        // "Joystick4 axies_12".
        axesNames = new List<string>();
		// Lengths come from NumberOf, so adding a button or axis before NumberOf grows these
		// arrays. Every Init method must then assign the new slot, or it stays null.
		m_buttons = new NBButton[(int)EButton.NumberOf];
		m_axes = new NBAxis[(int)EAxis.NumberOf];

        for (int n = 0; n < (int)EJoystickType.Max; ++n)
        {
            for (int axis = 0; axis < (int)EInputManagerAxis.Max; ++axis)
            {
                axesNames.Add(GenerateAxisName((EJoystickType)n, (EInputManagerAxis)axis));
            }
        } 
		
		// Empties every slot so that registration starts with all 32 free.
		for( int n = 0; n < m_registeredInputs.Length; ++n ) 
			m_registeredInputs[ n ] = null;

        // Detect controller type
        string[] controllerNames = Input.GetJoystickNames();
        // Names are lowercased before matching, so case is ignored. The scan continues after a
        // "xbox 360" or "wireless controller" match, so a later match overwrites an earlier one.
        // For example, entry 0 matching "xbox 360" and entry 1 matching "wireless controller" ends
        // as PS4 on Joystick2.
        bool joyStickDetected = false;
        EJoystickType joyStickType = EJoystickType.JoystickAll;
        for (int n = 0; n < controllerNames.Length; ++n)
        {
            // Every reported name goes through the error log, including names that match nothing.
            Debug.LogError("Detect Controller:" + controllerNames[n]);

            if (controllerNames[n].ToLower().Contains("xbox 360"))
            {
                joyStickDetected = true;
                // Index n becomes EJoystickType n + 1, so the layout reads buttons and axes from
                // that specific joystick rather than from JoystickAll.
                joyStickType = (EJoystickType)(n + 1);
				currentController = EControllerType.XBOX_360;
            }
			else if (controllerNames[n].ToLower().Contains("xbox one"))
            {
                joyStickDetected = true;
                joyStickType = (EJoystickType)(n + 1);
				currentController = EControllerType.XBOX_ONE;
                // Only this branch ends the scan, so an "xbox one" name wins over any entries
                // after it.
                break;
            }
            else if (controllerNames[n].ToLower().Contains("wireless controller"))
            {
                // A "wireless controller" name selects PS4, and the switch below then calls the PC
                // variant of the PS4 Init method.
                joyStickType = (EJoystickType)(n + 1);
				currentController = EControllerType.PS4;
                joyStickDetected = true;
            }
        }

        // Each match sets both currentController and joyStickType together, so the switch builds
        // the layout from the last match that the scan kept.
        if (joyStickDetected)
        {
			switch(currentController)
			{
			case EControllerType.PS4:
				InitPS4ControllerOnPC(joyStickType);
				break;
			case EControllerType.XBOX_360:
				InitXBox360Controller(joyStickType);
				break;
			case EControllerType.XBOX_ONE:
				InitXboxOneController(joyStickType);
				break;
			default:
				InitPS3Controller(EJoystickType.JoystickAll);	
				break;
			}
        }
        else
        {
            // With no recognised name, the PS3 layout is built on JoystickAll, so its KeyCodes are
            // the ones Unity reports for a button on any joystick.
            InitPS3Controller(EJoystickType.JoystickAll);
        }
    }
	
	//-------------------------------------------------------------------------
	//STATIC CONSTRUCTORS
	//-------------------------------------------------------------------------	
    private static string GenerateAxisName(EJoystickType _joyStick,EInputManagerAxis _axis)
    {
        // Concatenating enums uses their names, so (Joystick1, axies_Y) yields "Joystick1
        // axies_Y". AnyAxis passes these strings to Input.GetAxis, so each must name an axis set
        // up in the project's input settings.
        return _joyStick + " " + _axis;
    }

    /// <summary>
    /// Relies on Unity's KeyCode values for each joystick's buttons running consecutively from
    /// Button0, so adding the offset lands on the right key. With JoystickAll and button_7,
    /// JoystickButton0 + 7 is JoystickButton7.
    /// </summary>
    private static KeyCode GetJoystickButton(EJoystickType _joyStick, EInputManagerButtons _button)
    {
        switch (_joyStick)
        {
            case EJoystickType.JoystickAll:
                return KeyCode.JoystickButton0 + (int)_button;
            case EJoystickType.Joystick1:
                return KeyCode.Joystick1Button0 + (int)_button;
            case EJoystickType.Joystick2:
                return  KeyCode.Joystick2Button0 + (int)_button;
            case EJoystickType.Joystick3:
                return KeyCode.Joystick3Button0 + (int)_button;
            case EJoystickType.Joystick4:
                return KeyCode.Joystick4Button0 + (int)_button;
        }
        // Reached only for a joystick type with no case, such as Max. It logs the pair and hands
        // back KeyCode.A in place of a joystick button.
        Debug.LogError("NBInputManager:GetJoystickButton() Error with EJoystickType " + _joyStick + " and EInputManagerButtons " + _button);
        return KeyCode.A;
    }


    /// <summary>
    /// Each Init method assigns all eight buttons and all eight axes. They share the same keyboard
    /// keys and differ only in joystick button numbers and axis slots. For NBButton, the first
    /// KeyCode is the keyboard key and the second is the joystick button.
    /// </summary>
    private static void InitXBox360Controller(EJoystickType _joyStickType)
    {
		m_buttons[(int)EButton.Start] = new NBButton(KeyCode.Return,GetJoystickButton(_joyStickType,EInputManagerButtons.button_7));
		m_buttons[(int)EButton.FaceButtonDown] = new NBButton(KeyCode.Space,GetJoystickButton(_joyStickType,EInputManagerButtons.button_0));
		m_buttons[(int)EButton.FaceButtonLeft] = new NBButton(KeyCode.Q,GetJoystickButton(_joyStickType,EInputManagerButtons.button_2));
		m_buttons[(int)EButton.FaceButtonRight] = new NBButton(KeyCode.Escape,GetJoystickButton(_joyStickType,EInputManagerButtons.button_1));
		m_buttons[(int)EButton.FaceButtonUp] = new NBButton(KeyCode.E,GetJoystickButton(_joyStickType,EInputManagerButtons.button_3));
		m_buttons[(int)EButton.Select] = new NBButton(KeyCode.Tab,GetJoystickButton(_joyStickType,EInputManagerButtons.button_6));
		m_buttons[(int)EButton.LeftShoulderButton] = new NBButton(KeyCode.LeftControl,GetJoystickButton(_joyStickType,EInputManagerButtons.button_4));
		m_buttons[(int)EButton.RightShoulderButton] = new NBButton(KeyCode.RightControl,GetJoystickButton(_joyStickType,EInputManagerButtons.button_5));

		// The triggers get no axis names in this layout. They read from the shift keys plus
		// joystick buttons 4 and 5, the same buttons the shoulder entries use, and pass null for
		// the negative key list.
		m_axes[(int)EAxis.LeftTrigger]  = new NBAxis(new string[0],new KeyCode[]{KeyCode.LeftShift,GetJoystickButton(_joyStickType,EInputManagerButtons.button_4)}, null, false );
		m_axes[(int)EAxis.RightTrigger] = new NBAxis(new string[0],new KeyCode[]{KeyCode.RightShift,GetJoystickButton(_joyStickType,EInputManagerButtons.button_5)}, null,false);

		// NBAxis takes axis names, positive keys, negative keys and the inverseLogic flag, in that
		// order. This layout reads the dpad from axis slots 6 and 7 and the right stick from slots
		// 4 and 5.
		m_axes[(int)EAxis.dPadHorizontal] = new NBAxis( new string[]{GenerateAxisName(_joyStickType,EInputManagerAxis.axies_6)},
			                                             new KeyCode[]{KeyCode.L},
			                                             new KeyCode[]{KeyCode.J},
			                                             inverseLogic:false);

		m_axes[(int)EAxis.dPadVertical] = new NBAxis( new string[]{GenerateAxisName(_joyStickType,EInputManagerAxis.axies_7)},
			                                           new KeyCode[]{KeyCode.I},
			                                           new KeyCode[]{KeyCode.K},
			                                           inverseLogic:false);

		m_axes[(int)EAxis.leftStickHorizontal] = new NBAxis( new string[]{GenerateAxisName(_joyStickType,EInputManagerAxis.axies_X)},
		                                                    new KeyCode[]{KeyCode.D},
		                                                    new KeyCode[]{KeyCode.A},
		                                                    inverseLogic:false );
		
		// The vertical stick entries pass inverseLogic true while the horizontal ones pass false.
		// Every layout in this class does the same for both vertical sticks.
		m_axes[(int)EAxis.leftStickVertical] = new NBAxis( new string[]{GenerateAxisName(_joyStickType,EInputManagerAxis.axies_Y)},
		                                                  new KeyCode[]{KeyCode.W},
		                                                  new KeyCode[]{KeyCode.S},
		                                                  inverseLogic:true );

		m_axes[(int)EAxis.rightStickHorizontal] = new NBAxis( new string[]{GenerateAxisName(_joyStickType,EInputManagerAxis.axies_4)},
		                                                     new KeyCode[]{KeyCode.RightArrow},
		                                                     new KeyCode[]{KeyCode.LeftArrow},
		                                                     inverseLogic:false );
		
		m_axes[(int)EAxis.rightStickVertical] = new NBAxis( new string[]{GenerateAxisName(_joyStickType,EInputManagerAxis.axies_5)},
		                                                   new KeyCode[]{KeyCode.UpArrow},
		                                                   new KeyCode[]{KeyCode.DownArrow},
		                                                   inverseLogic:true );
    }
	
	/// <summary>
	/// Also the fallback when detection finds nothing. Start is button 8 and Select is button 9,
	/// and the face buttons use 0 to 3 in a different order from the Xbox layouts. The shoulders
	/// use buttons 6 and 7, while the triggers use 4 and 5.
	/// </summary>
	private static void InitPS3Controller(EJoystickType _joyStickType)
	{
		m_buttons[(int)EButton.Start] = new NBButton(KeyCode.Return,GetJoystickButton(_joyStickType,EInputManagerButtons.button_8));
		m_buttons[(int)EButton.FaceButtonDown] = new NBButton(KeyCode.Space,GetJoystickButton(_joyStickType,EInputManagerButtons.button_2));
		m_buttons[(int)EButton.FaceButtonLeft] = new NBButton(KeyCode.Q,GetJoystickButton(_joyStickType,EInputManagerButtons.button_3));
		m_buttons[(int)EButton.FaceButtonRight] = new NBButton(KeyCode.Escape,GetJoystickButton(_joyStickType,EInputManagerButtons.button_1));
		m_buttons[(int)EButton.FaceButtonUp] = new NBButton(KeyCode.E,GetJoystickButton(_joyStickType,EInputManagerButtons.button_0));
		m_buttons[(int)EButton.Select] = new NBButton(KeyCode.Tab,GetJoystickButton(_joyStickType,EInputManagerButtons.button_9));
		m_buttons[(int)EButton.LeftShoulderButton] = new NBButton(KeyCode.LeftControl,GetJoystickButton(_joyStickType,EInputManagerButtons.button_6));
		m_buttons[(int)EButton.RightShoulderButton] = new NBButton(KeyCode.RightControl,GetJoystickButton(_joyStickType,EInputManagerButtons.button_7));

		m_axes[(int)EAxis.LeftTrigger]  = new NBAxis(new string[0],new KeyCode[]{KeyCode.LeftShift,GetJoystickButton(_joyStickType,EInputManagerButtons.button_4)}, null, false );
		m_axes[(int)EAxis.RightTrigger] = new NBAxis(new string[0],new KeyCode[]{KeyCode.RightShift,GetJoystickButton(_joyStickType,EInputManagerButtons.button_5)}, null,false);
		
		// This layout reads the dpad from slots 9 and 10 and the right stick from slots 3 and 6,
		// unlike the Xbox layouts.
		m_axes[(int)EAxis.dPadHorizontal] = new NBAxis( new string[]{GenerateAxisName(_joyStickType,EInputManagerAxis.axies_9)},
		                                               new KeyCode[]{KeyCode.L},
		                                               new KeyCode[]{KeyCode.J},
		                                               inverseLogic:false);
		
		m_axes[(int)EAxis.dPadVertical] = new NBAxis( new string[]{GenerateAxisName(_joyStickType,EInputManagerAxis.axies_10)},
		                                             new KeyCode[]{KeyCode.I},
		                                             new KeyCode[]{KeyCode.K},
		                                             inverseLogic:false);
		
		m_axes[(int)EAxis.leftStickHorizontal] = new NBAxis( new string[]{GenerateAxisName(_joyStickType,EInputManagerAxis.axies_X)},
		                                                    new KeyCode[]{KeyCode.D},
		                                                    new KeyCode[]{KeyCode.A},
		                                                    inverseLogic:false );
		
		m_axes[(int)EAxis.leftStickVertical] = new NBAxis( new string[]{GenerateAxisName(_joyStickType,EInputManagerAxis.axies_Y)},
		                                                  new KeyCode[]{KeyCode.W},
		                                                  new KeyCode[]{KeyCode.S},
		                                                  inverseLogic:true );
		
		m_axes[(int)EAxis.rightStickHorizontal] = new NBAxis( new string[]{GenerateAxisName(_joyStickType,EInputManagerAxis.axies_3)},
		                                                     new KeyCode[]{KeyCode.RightArrow},
		                                                     new KeyCode[]{KeyCode.LeftArrow},
		                                                     inverseLogic:false );
		
		m_axes[(int)EAxis.rightStickVertical] = new NBAxis( new string[]{GenerateAxisName(_joyStickType,EInputManagerAxis.axies_6)},
		                                                   new KeyCode[]{KeyCode.UpArrow},
		                                                   new KeyCode[]{KeyCode.DownArrow},
		                                                   inverseLogic:true );
	}
	
	/// <summary>
	/// Uses the same button numbers as the Xbox 360 layout. It differs in reading the triggers from
	/// axis slots 9 and 10 instead of from buttons 4 and 5.
	/// </summary>
	private static void InitXboxOneController(EJoystickType _joyStickType)
	{
		m_buttons[(int)EButton.Start] = new NBButton(KeyCode.Return,GetJoystickButton(_joyStickType,EInputManagerButtons.button_7));
		m_buttons[(int)EButton.FaceButtonDown] = new NBButton(KeyCode.Space,GetJoystickButton(_joyStickType,EInputManagerButtons.button_0));
		m_buttons[(int)EButton.FaceButtonLeft] = new NBButton(KeyCode.Q,GetJoystickButton(_joyStickType,EInputManagerButtons.button_2));
		m_buttons[(int)EButton.FaceButtonRight] = new NBButton(KeyCode.Escape,GetJoystickButton(_joyStickType,EInputManagerButtons.button_1));
		m_buttons[(int)EButton.FaceButtonUp] = new NBButton(KeyCode.E,GetJoystickButton(_joyStickType,EInputManagerButtons.button_3));
		m_buttons[(int)EButton.Select] = new NBButton(KeyCode.Tab,GetJoystickButton(_joyStickType,EInputManagerButtons.button_6));
		m_buttons[(int)EButton.LeftShoulderButton] = new NBButton(KeyCode.LeftControl,GetJoystickButton(_joyStickType,EInputManagerButtons.button_4));
		m_buttons[(int)EButton.RightShoulderButton] = new NBButton(KeyCode.RightControl,GetJoystickButton(_joyStickType,EInputManagerButtons.button_5));
		
		// Each trigger pairs one axis name with one keyboard key and passes null for the negative
		// keys.
		m_axes[(int)EAxis.LeftTrigger]  = new NBAxis( new string[]{GenerateAxisName(_joyStickType,EInputManagerAxis.axies_9)},
		                                              new KeyCode[]{KeyCode.LeftShift}, null, false );
		m_axes[(int)EAxis.RightTrigger] = new NBAxis( new string[]{GenerateAxisName(_joyStickType,EInputManagerAxis.axies_10)},
		                                              new KeyCode[]{KeyCode.RightShift}, null,false);
		
		m_axes[(int)EAxis.dPadHorizontal] = new NBAxis( new string[]{GenerateAxisName(_joyStickType,EInputManagerAxis.axies_6)},
			                                             new KeyCode[]{KeyCode.L},
			                                             new KeyCode[]{KeyCode.J},
			                                             inverseLogic:false);
		
		m_axes[(int)EAxis.dPadVertical] = new NBAxis( new string[]{GenerateAxisName(_joyStickType,EInputManagerAxis.axies_7)},
			                                           new KeyCode[]{KeyCode.I},
			                                           new KeyCode[]{KeyCode.K},
			                                           inverseLogic:false);
		
		m_axes[(int)EAxis.leftStickHorizontal] = new NBAxis( new string[]{GenerateAxisName(_joyStickType,EInputManagerAxis.axies_X)},
		                                                    new KeyCode[]{KeyCode.D},
		                                                    new KeyCode[]{KeyCode.A},
		                                                    inverseLogic:false );
		
		m_axes[(int)EAxis.leftStickVertical] = new NBAxis( new string[]{GenerateAxisName(_joyStickType,EInputManagerAxis.axies_Y)},
		                                                  new KeyCode[]{KeyCode.W},
		                                                  new KeyCode[]{KeyCode.S},
		                                                  inverseLogic:true );
		
		m_axes[(int)EAxis.rightStickHorizontal] = new NBAxis( new string[]{GenerateAxisName(_joyStickType,EInputManagerAxis.axies_4)},
		                                                     new KeyCode[]{KeyCode.RightArrow},
		                                                     new KeyCode[]{KeyCode.LeftArrow},
		                                                     inverseLogic:false );
		
		m_axes[(int)EAxis.rightStickVertical] = new NBAxis( new string[]{GenerateAxisName(_joyStickType,EInputManagerAxis.axies_5)},
		                                                   new KeyCode[]{KeyCode.UpArrow},
		                                                   new KeyCode[]{KeyCode.DownArrow},
		                                                   inverseLogic:true );
	}

    /// <summary>
    /// Face, shoulder, Start and Select buttons match the Xbox layouts. The triggers read buttons
    /// 12 and 13, and the dpad is built only from keys and buttons.
    /// </summary>
    private static void InitVitaController(EJoystickType _joyStickType)
    {
        m_buttons[(int)EButton.Start] = new NBButton(KeyCode.Return, GetJoystickButton(_joyStickType, EInputManagerButtons.button_7));
        m_buttons[(int)EButton.FaceButtonDown] = new NBButton(KeyCode.Space, GetJoystickButton(_joyStickType, EInputManagerButtons.button_0));
        m_buttons[(int)EButton.FaceButtonLeft] = new NBButton(KeyCode.Q, GetJoystickButton(_joyStickType, EInputManagerButtons.button_2));
        m_buttons[(int)EButton.FaceButtonRight] = new NBButton(KeyCode.Escape, GetJoystickButton(_joyStickType, EInputManagerButtons.button_1));
        m_buttons[(int)EButton.FaceButtonUp] = new NBButton(KeyCode.E, GetJoystickButton(_joyStickType, EInputManagerButtons.button_3));
        m_buttons[(int)EButton.Select] = new NBButton(KeyCode.Tab, GetJoystickButton(_joyStickType, EInputManagerButtons.button_6));
        m_buttons[(int)EButton.LeftShoulderButton] = new NBButton(KeyCode.LeftControl, GetJoystickButton(_joyStickType, EInputManagerButtons.button_4));
        m_buttons[(int)EButton.RightShoulderButton] = new NBButton(KeyCode.RightControl, GetJoystickButton(_joyStickType, EInputManagerButtons.button_5));

        m_axes[(int)EAxis.LeftTrigger]  = new NBAxis(new string[0],
            new KeyCode[] { KeyCode.LeftShift, GetJoystickButton(_joyStickType, EInputManagerButtons.button_12) }, null, false);
        m_axes[(int)EAxis.RightTrigger] = new NBAxis(new string[0],
            new KeyCode[] { KeyCode.RightShift, GetJoystickButton(_joyStickType, EInputManagerButtons.button_13) }, null, false);

        m_axes[(int)EAxis.dPadHorizontal] = new NBAxis(null,
                                                        new KeyCode[] { KeyCode.L, GetJoystickButton(_joyStickType, EInputManagerButtons.button_9) },
                                                        new KeyCode[] { KeyCode.J, GetJoystickButton(_joyStickType, EInputManagerButtons.button_11) },
                                                        inverseLogic: false);

        m_axes[(int)EAxis.dPadVertical] = new NBAxis(null,
                                                      new KeyCode[] { KeyCode.I, GetJoystickButton(_joyStickType, EInputManagerButtons.button_8) },
                                                      new KeyCode[] { KeyCode.K, GetJoystickButton(_joyStickType, EInputManagerButtons.button_10) },
                                                      inverseLogic: false);
    
		m_axes[(int)EAxis.leftStickHorizontal] = new NBAxis( new string[]{GenerateAxisName(_joyStickType,EInputManagerAxis.axies_X)},
		                                                    new KeyCode[]{KeyCode.D},
		                                                    new KeyCode[]{KeyCode.A},
		                                                    inverseLogic:false );
		
		m_axes[(int)EAxis.leftStickVertical] = new NBAxis( new string[]{GenerateAxisName(_joyStickType,EInputManagerAxis.axies_Y)},
		                                                  new KeyCode[]{KeyCode.W},
		                                                  new KeyCode[]{KeyCode.S},
		                                                  inverseLogic:true );
		
		m_axes[(int)EAxis.rightStickHorizontal] = new NBAxis( new string[]{GenerateAxisName(_joyStickType,EInputManagerAxis.axies_4)},
		                                                     new KeyCode[]{KeyCode.RightArrow},
		                                                     new KeyCode[]{KeyCode.LeftArrow},
		                                                     inverseLogic:false );
		
		m_axes[(int)EAxis.rightStickVertical] = new NBAxis( new string[]{GenerateAxisName(_joyStickType,EInputManagerAxis.axies_5)},
		                                                   new KeyCode[]{KeyCode.UpArrow},
		                                                   new KeyCode[]{KeyCode.DownArrow},
		                                                   inverseLogic:true );
    }

    /// <summary>
    /// Start is button 6 and Select is button 7 here, the reverse of the Xbox layouts. The triggers
    /// come from axis slots 9 and 10.
    /// </summary>
    private static void InitPS4Controller(EJoystickType _joyStickType)
    {
        m_buttons[(int)EButton.Start] = new NBButton(KeyCode.Return, GetJoystickButton(_joyStickType, EInputManagerButtons.button_6));
        m_buttons[(int)EButton.FaceButtonDown] = new NBButton(KeyCode.Space, GetJoystickButton(_joyStickType, EInputManagerButtons.button_0));
        m_buttons[(int)EButton.FaceButtonLeft] = new NBButton(KeyCode.Q, GetJoystickButton(_joyStickType, EInputManagerButtons.button_2));
        m_buttons[(int)EButton.FaceButtonRight] = new NBButton(KeyCode.Escape, GetJoystickButton(_joyStickType, EInputManagerButtons.button_1));
        m_buttons[(int)EButton.FaceButtonUp] = new NBButton(KeyCode.E, GetJoystickButton(_joyStickType, EInputManagerButtons.button_3));
        m_buttons[(int)EButton.Select] = new NBButton(KeyCode.Tab, GetJoystickButton(_joyStickType, EInputManagerButtons.button_7));
        m_buttons[(int)EButton.LeftShoulderButton] = new NBButton(KeyCode.LeftControl, GetJoystickButton(_joyStickType, EInputManagerButtons.button_4));
        m_buttons[(int)EButton.RightShoulderButton] = new NBButton(KeyCode.RightControl, GetJoystickButton(_joyStickType, EInputManagerButtons.button_5));

        m_axes[(int)EAxis.LeftTrigger]  = new NBAxis( new string[] { GenerateAxisName(_joyStickType, EInputManagerAxis.axies_9) }, new KeyCode[] { KeyCode.LeftShift }, null, false);
        m_axes[(int)EAxis.RightTrigger] = new NBAxis( new string[] { GenerateAxisName(_joyStickType, EInputManagerAxis.axies_10) }, new KeyCode[] { KeyCode.RightShift }, null, false);

        m_axes[(int)EAxis.dPadHorizontal] = new NBAxis( new string[] { GenerateAxisName(_joyStickType, EInputManagerAxis.axies_6) },
                                                         new KeyCode[] { KeyCode.L },
                                                         new KeyCode[] { KeyCode.J },
                                                         inverseLogic: false);

        m_axes[(int)EAxis.dPadVertical] = new NBAxis( new string[] { GenerateAxisName(_joyStickType, EInputManagerAxis.axies_7) },
                                                       new KeyCode[] { KeyCode.I },
                                                       new KeyCode[] { KeyCode.K },
                                                       inverseLogic: false);

        m_axes[(int)EAxis.leftStickHorizontal] = new NBAxis( new string[] { GenerateAxisName(_joyStickType, EInputManagerAxis.axies_X) },
                                                            new KeyCode[] { KeyCode.D },
                                                            new KeyCode[] { KeyCode.A },
                                                            inverseLogic: false);

        m_axes[(int)EAxis.leftStickVertical] = new NBAxis( new string[] { GenerateAxisName(_joyStickType, EInputManagerAxis.axies_Y) },
                                                          new KeyCode[] { KeyCode.W },
                                                          new KeyCode[] { KeyCode.S },
                                                          inverseLogic: true);

        m_axes[(int)EAxis.rightStickHorizontal] = new NBAxis( new string[] { GenerateAxisName(_joyStickType, EInputManagerAxis.axies_4) },
                                                             new KeyCode[] { KeyCode.RightArrow },
                                                             new KeyCode[] { KeyCode.LeftArrow },
                                                             inverseLogic: false);

        m_axes[(int)EAxis.rightStickVertical] = new NBAxis( new string[] { GenerateAxisName(_joyStickType, EInputManagerAxis.axies_5) },
                                                           new KeyCode[] { KeyCode.UpArrow },
                                                           new KeyCode[] { KeyCode.DownArrow },
                                                           inverseLogic: true);
    }

    /// <summary>
    /// The layout chosen when detection matches "wireless controller". FaceButtonDown is button 1
    /// and FaceButtonLeft is button 0, Start is button 9 and Select is button 13. The triggers read
    /// as buttons 6 and 7 rather than axes.
    /// </summary>
    private static void InitPS4ControllerOnPC(EJoystickType _joyStickType)
    {
        m_buttons[(int)EButton.Start] = new NBButton(KeyCode.Return, GetJoystickButton(_joyStickType, EInputManagerButtons.button_9));
        m_buttons[(int)EButton.FaceButtonDown] = new NBButton(KeyCode.Space, GetJoystickButton(_joyStickType, EInputManagerButtons.button_1));
        m_buttons[(int)EButton.FaceButtonLeft] = new NBButton(KeyCode.Q, GetJoystickButton(_joyStickType, EInputManagerButtons.button_0));
        m_buttons[(int)EButton.FaceButtonRight] = new NBButton(KeyCode.Escape, GetJoystickButton(_joyStickType, EInputManagerButtons.button_2));
        m_buttons[(int)EButton.FaceButtonUp] = new NBButton(KeyCode.E, GetJoystickButton(_joyStickType, EInputManagerButtons.button_3));
        m_buttons[(int)EButton.Select] = new NBButton(KeyCode.Tab, GetJoystickButton(_joyStickType, EInputManagerButtons.button_13));
        m_buttons[(int)EButton.LeftShoulderButton] = new NBButton(KeyCode.LeftControl, GetJoystickButton(_joyStickType, EInputManagerButtons.button_4));
        m_buttons[(int)EButton.RightShoulderButton] = new NBButton(KeyCode.RightControl, GetJoystickButton(_joyStickType, EInputManagerButtons.button_5));

        m_axes[(int)EAxis.LeftTrigger]  = new NBAxis(new string[0], new KeyCode[] { KeyCode.LeftShift, GetJoystickButton(_joyStickType, EInputManagerButtons.button_6) }, null, false);
        m_axes[(int)EAxis.RightTrigger] = new NBAxis(new string[0], new KeyCode[] { KeyCode.RightShift, GetJoystickButton(_joyStickType, EInputManagerButtons.button_7) }, null, false);
        
		// The dpad reads slots 7 and 8, and the right stick reads slots 3 and 6, as in the PS3
		// layout.
		m_axes[(int)EAxis.dPadHorizontal] = new NBAxis( new string[] { GenerateAxisName(_joyStickType, EInputManagerAxis.axies_7) },
                                                         new KeyCode[] { KeyCode.L },
                                                         new KeyCode[] { KeyCode.J },
                                                         inverseLogic: false);
        
		m_axes[(int)EAxis.dPadVertical] = new NBAxis( new string[] { GenerateAxisName(_joyStickType, EInputManagerAxis.axies_8) },
                                                       new KeyCode[] { KeyCode.I },
                                                       new KeyCode[] { KeyCode.K },
                                                       inverseLogic: false);
        
		m_axes[(int)EAxis.leftStickHorizontal] = new NBAxis( new string[] { GenerateAxisName(_joyStickType, EInputManagerAxis.axies_X) },
                                                            new KeyCode[] { KeyCode.D },
                                                            new KeyCode[] { KeyCode.A },
                                                            inverseLogic: false);
        
		m_axes[(int)EAxis.leftStickVertical] = new NBAxis( new string[] { GenerateAxisName(_joyStickType, EInputManagerAxis.axies_Y) },
                                                          new KeyCode[] { KeyCode.W },
                                                          new KeyCode[] { KeyCode.S },
                                                          inverseLogic: true);
        
		m_axes[(int)EAxis.rightStickHorizontal] = new NBAxis( new string[] { GenerateAxisName(_joyStickType, EInputManagerAxis.axies_3) },
                                                             new KeyCode[] { KeyCode.RightArrow },
                                                             new KeyCode[] { KeyCode.LeftArrow },
                                                             inverseLogic: false);
        
		m_axes[(int)EAxis.rightStickVertical] = new NBAxis( new string[] { GenerateAxisName(_joyStickType, EInputManagerAxis.axies_6) },
                                                           new KeyCode[] { KeyCode.UpArrow },
                                                           new KeyCode[] { KeyCode.DownArrow },
                                                           inverseLogic: true);
    }

    /// <summary>
    /// Start is button 8, Select is button 7, the shoulders are buttons 13 and 14, and the triggers
    /// are buttons 5 and 6. The dpad passes empty axis-name arrays and reads from keys plus buttons
    /// 9 to 12.
    /// </summary>
    private static void InitWiiUController(EJoystickType _joyStickType)
    {
        m_buttons[(int)EButton.Start] = new NBButton(KeyCode.Return, GetJoystickButton(_joyStickType, EInputManagerButtons.button_8));
        m_buttons[(int)EButton.FaceButtonDown] = new NBButton(KeyCode.Space, GetJoystickButton(_joyStickType, EInputManagerButtons.button_2));
        m_buttons[(int)EButton.FaceButtonLeft] = new NBButton(KeyCode.Q, GetJoystickButton(_joyStickType, EInputManagerButtons.button_3));
        m_buttons[(int)EButton.FaceButtonRight] = new NBButton(KeyCode.Escape, GetJoystickButton(_joyStickType, EInputManagerButtons.button_1));
        m_buttons[(int)EButton.FaceButtonUp] = new NBButton(KeyCode.E, GetJoystickButton(_joyStickType, EInputManagerButtons.button_4));
        m_buttons[(int)EButton.Select] = new NBButton(KeyCode.Tab, GetJoystickButton(_joyStickType, EInputManagerButtons.button_7));
        m_buttons[(int)EButton.LeftShoulderButton] = new NBButton(KeyCode.LeftControl, GetJoystickButton(_joyStickType, EInputManagerButtons.button_13));
        m_buttons[(int)EButton.RightShoulderButton] = new NBButton(KeyCode.RightControl, GetJoystickButton(_joyStickType, EInputManagerButtons.button_14));

        m_axes[(int)EAxis.LeftTrigger]  = new NBAxis(new string[0], new KeyCode[] { KeyCode.LeftShift, GetJoystickButton(_joyStickType, EInputManagerButtons.button_5) }, null, false);
        m_axes[(int)EAxis.RightTrigger] = new NBAxis(new string[0], new KeyCode[] { KeyCode.RightShift, GetJoystickButton(_joyStickType, EInputManagerButtons.button_6) }, null, false);
        
		m_axes[(int)EAxis.dPadHorizontal] = new NBAxis( new string[0], 
                                                         new KeyCode[] { KeyCode.L,GetJoystickButton(_joyStickType, EInputManagerButtons.button_10)},
                                                         new KeyCode[] { KeyCode.J, GetJoystickButton(_joyStickType, EInputManagerButtons.button_9) },
                                                         inverseLogic:false);
        
		m_axes[(int)EAxis.dPadVertical] = new NBAxis( new string[0],
                                                       new KeyCode[] { KeyCode.I,GetJoystickButton(_joyStickType, EInputManagerButtons.button_12) },
                                                       new KeyCode[] { KeyCode.K, GetJoystickButton(_joyStickType, EInputManagerButtons.button_11) },
                                                       inverseLogic:false);
        
		// The only layout whose left-stick horizontal entry passes inverseLogic true.
		m_axes[(int)EAxis.leftStickHorizontal] = new NBAxis( new string[] { GenerateAxisName(_joyStickType, EInputManagerAxis.axies_X) },
                                                            new KeyCode[] { KeyCode.D },
                                                            new KeyCode[] { KeyCode.A },
                                                            inverseLogic: true);
        
		m_axes[(int)EAxis.leftStickVertical] = new NBAxis( new string[] { GenerateAxisName(_joyStickType, EInputManagerAxis.axies_Y) },
                                                          new KeyCode[] { KeyCode.W },
                                                          new KeyCode[] { KeyCode.S },
                                                          inverseLogic: true);
        
		m_axes[(int)EAxis.rightStickHorizontal] = new NBAxis( new string[] { GenerateAxisName(_joyStickType, EInputManagerAxis.axies_3) },
                                                             new KeyCode[] { KeyCode.RightArrow },
                                                             new KeyCode[] { KeyCode.LeftArrow },
                                                             inverseLogic: false);
        
		m_axes[(int)EAxis.rightStickVertical] = new NBAxis( new string[] { GenerateAxisName(_joyStickType, EInputManagerAxis.axies_4) },
                                                           new KeyCode[] { KeyCode.UpArrow },
                                                           new KeyCode[] { KeyCode.DownArrow },
                                                           inverseLogic: true);
    }
	
	//-------------------------------------------------------------------------
	//MEMBER DATA
	//-------------------------------------------------------------------------
	private static NBButton[] m_buttons = null;
	/// <summary>
	/// m_buttons and m_axes start null from these initializers, which run before the static
	/// constructor allocates and fills them. After construction, every slot holds the mapping from
	/// whichever Init method ran.
	/// </summary>
	private static NBAxis[] m_axes = null;
	
	/// <summary>
	/// Fixed number of registration slots. A 33rd concurrent registration fails with an error and
	/// leaves the priority unchanged.
	/// </summary>
	private const int c_maxInputs = 32;
	
	/// <summary>
	/// Slots are reused, because registration takes the first null entry. Once anything
	/// unregisters, slot order no longer follows registration order.
	/// </summary>
	private static NBInput[] m_registeredInputs = new NBInput[c_maxInputs];
	/// <summary>
	/// Holds the highest inputPriority among registered inputs, or P00_None when none are
	/// registered. RegisterInput and UnregisterInput are the only code that changes it.
	/// </summary>
	private static EInputPriority m_currentPriority = EInputPriority.P00_None;
	/// <summary>
	/// Global switch checked before the priority gate in every query. When false, buttons read
	/// false and axes read 0 whatever priority is passed.
	/// </summary>
	public static bool inputEnabled = true;
	
	/// <summary>
	/// Public and writable, but setting it after construction does not rebuild the mappings. The
	/// layout is fixed once the static constructor has run.
	/// </summary>
	public static EControllerType currentController = EControllerType.NONE;
	
	//-------------------------------------------------------------------------
	//PUBLIC FUNCTIONS
	//-------------------------------------------------------------------------
	public static EInputPriority CurrentPriority { 
		// Read-only from outside; only registration and unregistration move the level.
		get 
		{
			return m_currentPriority;
		} 
	}
	
	
	/// <summary>
	/// Linear search over all 32 slots using ==, returning the slot index or -1. A null argument
	/// matches the first empty slot, or returns -1 when every slot is full.
	/// </summary>
	public static int InputIndex ( NBInput nbInput )
	{
		for( int n = 0; n < m_registeredInputs.Length; ++n )
		{
			if( m_registeredInputs[ n ] == nbInput )
			{
				return n;
			}
		}
		
		return -1;
	}
	
	public static void RegisterInput( NBInput nbInput )
	{
		// A repeat registration only warns, so the slots and the priority stay as they were.
		if( InputIndex( nbInput ) >= 0 )
		{
			Debug.LogWarning( "NBInputManager.RegisterInput() : NBInput \"" + nbInput.name + "\" is already registered." );
			return;
		}
		
		bool registered = false;
		
		// Takes the first free slot: with slots 0 and 2 used and slot 1 freed, the next input goes
		// into slot 1.
		for( int n = 0; n < m_registeredInputs.Length; ++n ) 
			
		{
			if( m_registeredInputs[ n ] == null )
			{
				m_registeredInputs[ n ] = nbInput;
				registered = true;
				break;
			}
		}
		
		if( !registered )
		{
			Debug.LogError( "NBInputManager.RegisterInput() : Failed to register \"" + nbInput.name + "\" - No free input slots." );
			return;
		}
		
		// Raises the level but never lowers it. With P02_GameMed current, registering P06_MenuHigh
		// makes the level P06; registering P01_GameLow afterwards leaves it at P06.
		if( nbInput.inputPriority > m_currentPriority ) m_currentPriority = nbInput.inputPriority;
	}
	
	public static void UnregisterInput ( NBInput nbInput )
	{
		int index = InputIndex( nbInput );
		
		if( index < 0 )
		{
			Debug.LogWarning( "NBInputManager.UnregisterInput() : NBInput \"" + nbInput.name + "\" is not registered." );
			return;
		}
		
		// The slot is cleared before the recount so that the removed input's own priority is not
		// counted.
		m_registeredInputs[ index ] = null;
		
		// Rebuilt from scratch as the maximum over the remaining inputs. With P02 and P06
		// registered, removing P06 drops the level to P02, and removing the last input leaves
		// P00_None.
		m_currentPriority = EInputPriority.P00_None;
		
		for( int n = 0; n < m_registeredInputs.Length; ++n ) 
		{
			if( m_registeredInputs[ n ] == null ) continue;
			
			if( m_registeredInputs[ n ].inputPriority > m_currentPriority ) m_currentPriority = m_registeredInputs[ n ].inputPriority;
		}
		
		
	}
	
	public static NBInput[] GetRegisteredInputs()
	{
		// Returns the field's own array, including null entries for free slots. Writing to it
		// skips the priority update that RegisterInput and UnregisterInput perform.
		return m_registeredInputs;
	}
	
	//-------------------------------
	
	public static NBButton GetMappedButtonObject ( EButton btn )
	{
		// Indexes directly, so only the eight real EButton values are valid. The caller gets the
		// same object that the button queries below read.
		return m_buttons[(int)btn];	
	}
	
	public static NBAxis GetMappedAxisObject ( EAxis axis )
	{
		// Indexes directly, so only the eight real EAxis values are valid, and the caller gets the
		// object that GetAxis and GetAxisRaw read.
		return m_axes[(int)axis];
	}
	
	public static bool GetButton( EButton btn, EInputPriority priority = EInputPriority.P99_Highest )
	{
		// All queries share the same order of gates: inputEnabled first, then priority, then the
		// mapping.
		if( !inputEnabled ) return false;
		
		// The comparison is strict less-than, so a query at the current level passes. With
		// P05_MenuMed current, a P05 query passes and a P02_GameMed query returns false.
		if( priority < m_currentPriority ) return false;
		
		// A slot that no Init method filled reads as not pressed instead of being dereferenced.
		if(m_buttons[(int)btn] != null) return m_buttons[(int)btn].GetButton();
		
		return false;
	}
	
	/// <summary>
	/// Uses the same gates as GetButton; whether this frame counts as a press is decided inside
	/// NBButton.GetButtonDown.
	/// </summary>
	public static bool GetButtonDown( EButton btn, EInputPriority priority = EInputPriority.P99_Highest )
	{
		if( !inputEnabled ) return false;
		
		if( priority < m_currentPriority ) return false;
		
		if( m_buttons[(int)btn] != null ) return m_buttons[(int)btn].GetButtonDown();
		
		return false;
	}
	
	/// <summary>
	/// Uses the same gates as GetButton, with the release test left to NBButton.GetButtonUp.
	/// </summary>
	public static bool GetButtonUp( EButton btn, EInputPriority priority = EInputPriority.P99_Highest )
	{
		if( !inputEnabled ) return false;
		
		if( priority < m_currentPriority ) return false;	
		
		if( m_buttons[(int)btn] != null )	return m_buttons[(int)btn].GetButtonUp();
		
		return false;
	}
	
	public static float GetAxis( EAxis axis, EInputPriority priority = EInputPriority.P99_Highest )
	{
		if( !inputEnabled ) return 0f;
		
		if( priority < m_currentPriority ) return 0f;
		
		// Unlike the button queries, there is no null test here. Every Init method assigns all
		// eight axis slots, so after static construction each entry is set.
		return m_axes[ (int)axis ].GetAxis();
	}
	
	public static float GetAxisRaw( EAxis axis, EInputPriority priority = EInputPriority.P99_Highest )
	{
		if( !inputEnabled ) return 0f;
		
		if( priority < m_currentPriority ) return 0f;
		
		// Gated the same way as GetAxis; the value comes from NBAxis.GetAxisRaw instead of
		// GetAxis.
		return m_axes[ (int)axis ].GetAxisRaw();
	}
	
	public static bool AnyButton( EInputPriority priority = EInputPriority.P99_Highest )
	{
		if( !inputEnabled ) return false;
		
		if( priority < m_currentPriority ) return false;
		
		// Input.anyKey counts any key, mouse button or joystick button Unity sees, not only the
		// mapped ones.
		return Input.anyKey;
	}
	
	public static bool AnyButtonDown( EInputPriority priority= EInputPriority.P99_Highest )
	{
		if( !inputEnabled ) return false;
		
		if( priority < m_currentPriority ) return false;
		
		// Like AnyButton, it reacts to any input Unity reports, mapped or not, but
		// Input.anyKeyDown is true only in the frame a key or button goes down.
		return Input.anyKeyDown;
	}
	
	public static bool AnyAxis ( EInputPriority priority = EInputPriority.P99_Highest )
	{
		if( !inputEnabled ) return false;
		
		if( priority < m_currentPriority ) return false;
		
		// Checks all 60 generated names for every joystick type, not just the detected layout, and
		// returns on the first non-zero value. Keyboard keys bound to axes are not looked at here.
		foreach( string name in axesNames )
			if( Input.GetAxis(name) != 0 ) return true;
		
		return false;
	}

	public static bool AnyInput ( EInputPriority priority = EInputPriority.P99_Highest )
	{
		if( !inputEnabled ) return false;
		
		if( priority < m_currentPriority ) return false;
		
		// The gates above have already passed, so both calls repeat them with the same result. The
		// || skips AnyAxis whenever a button is held.
		return AnyButton( priority ) || AnyAxis( priority );
	}
}
