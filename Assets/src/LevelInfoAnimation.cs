/*
 * Holds two label references, one for character level and one for info.
 */
using UnityEngine;

public class LevelInfoAnimation : MonoBehaviour
{
    public UILabel CharacterLevelLabel;

    public UILabel CharacterInfoLabel;
}
