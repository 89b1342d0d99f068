using UnityEngine;

public class MenuStart : MonoBehaviour {

	//true: the four D-pad buttons, false: the joystick
	public static bool Input_Dpad;
}
