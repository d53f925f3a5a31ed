/*
 * Lets one button component act as either the next or the previous offer control: the NavigateTo
 * value set on each instance picks which GoblinsSpoilController method a click calls.
 */
using UnityEngine;

namespace Assets.Scripts.GUI.GoblinsSpoils
{
    public class Button_GoblinsSpoil_Navigation : MonoBehaviour
    {
        public Navigation NavigateTo;

        public enum Navigation
        {
            Next,
            Previous
        }

        public void OnClick()
        {
            // Any value other than Next steps backward.
            if (NavigateTo == Navigation.Next)
                LegendaryTeam.Instance.MapController.GoblinsSpoilController.ShowNextOffer();
            else
                LegendaryTeam.Instance.MapController.GoblinsSpoilController.ShowPreviousOffer();
        }
    }
}
