/*
 * Shows the guild profile window when the current user belongs to a guild and hides it otherwise,
 * rearranging the guild tabs to match; this runs each time the controller is enabled, and
 * disabling it hides the profile.
 */
using UnityEngine;

public class GuildMainWindowController : MonoBehaviour
{
    public Window_Guild_GuildProfile GuildProfileWindow;

    private LegendaryTeam _lt;
    public LegendaryTeam LT
    {
        // Fetches the singleton once and reuses it.
        get { return _lt ?? (_lt = LegendaryTeam.Instance); }
    }

    void OnEnable()
    {
        LT.GuildController.ArrangeTabButtonsForCurrentUser();
        OpenAppropriateWindowForCurrentUser();
    }

    void OnDisable()
    {
        CloseWindows();
    }

    public void OpenAppropriateWindowForCurrentUser()
    {
        // The profile window is reparented under this controller before it is shown or hidden.
        GuildProfileWindow.transform.parent = transform;

        if (LT.GuildController.GuildProfile == null)
        {
            GuildProfileWindow.gameObject.SetActive(false);
            LT.GuildController.ChangeTabObjectTransform(amIInGuild: false);
        }
        else
        {
            LT.GuildController.GuildMainWindowController.GuildProfileWindow.GetOrInitializeGuildProfile(true);
            GuildProfileWindow.gameObject.SetActive(true);
            LT.GuildController.ChangeTabObjectTransform(true);
        }
    } 

    private void CloseWindows()
    {
        GuildProfileWindow.gameObject.SetActive(false);
    }
}
