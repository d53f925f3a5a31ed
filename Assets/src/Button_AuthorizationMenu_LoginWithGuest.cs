/*
 * Does nothing, because Start and Update both have empty bodies.
 */
using UnityEngine;

public class Button_AuthorizationMenu_LoginWithGuest : MonoBehaviour
{
    private void Start()
    {
    }

    private void Update()
    {
    }
}
