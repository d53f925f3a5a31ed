/*
 * Deactivates its own GameObject on Awake, so the sprite starts hidden.
 */
using UnityEngine;

public class Widget_Game_GroundSprite : MonoBehaviour
{
    private void Awake()
    {
        gameObject.SetActive(false);
    }
}
