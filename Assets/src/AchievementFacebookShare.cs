/*
 * Turns the attached collider back on whenever this object is enabled.
 */
using UnityEngine;

public class AchievementFacebookShare : MonoBehaviour
{
    private void OnEnable()
    {
        GetComponent<Collider>().enabled = true;
    }
}
