/*
 * Holds an index and an upgrade gem type for a gem object placed in the scene.
 */
using LegendaryLibrary.Models.Documents.User;
using UnityEngine;

public class ItemUpgrade_Gem_OnTheScene : MonoBehaviour
{
    public int GemIndex;
    public UpgradeGemTypes GemType;
}
