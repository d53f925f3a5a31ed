/*
 * Forwards a click on this button to the Buy method of the GoblinsSpoilController reached through
 * the LegendaryTeam singleton's map controller.
 */
using UnityEngine;

namespace Assets.Scripts.GUI.GoblinsSpoils
{
    public class Button_GoblinsSpoil_Buy : MonoBehaviour
    {
        public void OnClick()
        {
            LegendaryTeam.Instance.MapController.GoblinsSpoilController.Buy();
        }
    }
}
