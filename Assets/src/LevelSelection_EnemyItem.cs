/*
 * Shows one enemy slot: sets the icon sprite by name, resizes it to the sprite's native size and
 * writes the level text.
 */
using UnityEngine;

public class LevelSelection_EnemyItem : MonoBehaviour
{
    public UISprite EnemyIcon;
    public UILabel EnemyLevel;

    public void SetEnemyItem(string spriteName, string enemyLevel)
    {
        EnemyIcon.spriteName = spriteName;
        EnemyIcon.MakePixelPerfect();
        EnemyLevel.text = enemyLevel;
    }
}
