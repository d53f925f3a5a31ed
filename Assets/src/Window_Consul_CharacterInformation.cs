using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Information window of the hero selected on the consul screen. Left (the tutorial's buy button,
/// "Button_Left") recruits the hero, or puts an owned one in the party; right steps to the
/// neighbouring hero of the consul list; the upgrade buttons step through the selected hero's
/// upgrades.
/// </summary>
public class Window_Consul_CharacterInformation : MonoBehaviour
{
    /// <summary>
    /// Id of the upgrade shown, one of the selected character's upgrade ids.
    /// </summary>
    public int SelectedUpgradeId { get; private set; }

    public void LeftButtonClicked()
    {
        ConsulController consul = LegendaryTeam.Instance.ConsulController;
        if (LegendaryTeam.Instance.Heroes.ContainsKey(consul.SelectedCharacterId)) consul.AddHeroToParty();
        else consul.PurchaseHero();
    }

    public void RightButtonClicked()
    {
        ShowNeighbourCharacter(1);
    }

    public void NextUpgrade()
    {
        List<int> upgradeIds = UpgradeIds();
        int index = upgradeIds.IndexOf(SelectedUpgradeId);
        if (index + 1 < upgradeIds.Count)
        {
            SelectedUpgradeId = upgradeIds[index + 1];
        }
    }

    public void PreviousUpgrade()
    {
        List<int> upgradeIds = UpgradeIds();
        int index = upgradeIds.IndexOf(SelectedUpgradeId);
        if (index > 0)
        {
            SelectedUpgradeId = upgradeIds[index - 1];
        }
    }

    private void ShowNeighbourCharacter(int step)
    {
        ConsulController consul = LegendaryTeam.Instance.ConsulController;
        List<Transform> characters = consul.CharacterTransformList;
        int index = characters.FindIndex(t => t.GetComponent<Consul_Character_Script>().CharacterIndex == consul.SelectedCharacterId);
        Transform next = characters[(index + step + characters.Count) % characters.Count];

        consul.CenteredMenuItemChanged(next.GetComponent<Consul_Character_Script>().CharacterIndex);
        consul.CenterOnChild.CenterOn(next);

        List<int> upgradeIds = UpgradeIds();
        SelectedUpgradeId = upgradeIds.Count > 0 ? upgradeIds[0] : 0;
    }

    private List<int> UpgradeIds()
    {
        int characterId = LegendaryTeam.Instance.ConsulController.SelectedCharacterId;
        return LegendaryTeam.Instance.Characters[characterId].Character.Upgrades.Keys.OrderBy(id => id).ToList();
    }
}
