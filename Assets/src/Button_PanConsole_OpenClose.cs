/*
 * MonoBehaviour holding a ButtonActions value and an empty OnClick handler.
 */
using UnityEngine;

public class Button_PanConsole_OpenClose : MonoBehaviour
{

	public ButtonActions Action;
	void OnClick()
	{
	}
}
