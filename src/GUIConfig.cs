/*
 * Stores the screen's scale against a 1024×576 reference; GetGUIConfig must run before scaleX and
 * scaleY hold anything but zero.
 */
using UnityEngine;

public class GUIConfig
{
	public const float MaxWidth = 1024;
	public const float MaxHeight = 576;
	public static float scaleX;
	public static float scaleY;
	
    /*gui config construct*/
	public GUIConfig ()
	{

	}
	
	public static void GetGUIConfig()
	{
			scaleX = Screen.width / MaxWidth;
			scaleY = Screen.height / MaxHeight;
	}
}
