/*
 * Button whose click handler has an empty body, so clicking does nothing.
 */
using UnityEngine;

public class Button_VictoryMenu_ShowItemTooltip : MonoBehaviour
{
	private void OnClick()
	{
	}
}
