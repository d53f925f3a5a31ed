/*
 * Holds inspector references to two chain transforms and a sprite, without behaviour.
 */
using UnityEngine;

public class FightAgainController : MonoBehaviour
{
	public Transform RightChain;
	public Transform LeftChain;
	public UISprite Sprite;
}
