using UnityEngine;
using Assets.Scripts.GUI.Window;

public class Button_MainMenu_OpenGameCenterAchievements : MonoBehaviour
{

    void Start()
    {
#if UNITY_ANDROID || UNITY_BLACKBERRY

        GetComponent<UISprite>().spriteName = "Button_MainMenu_GooglePlus";
#endif
    }

    void OnClick()
    {
        LegendaryTeam.Instance.PanOgs.ShowAchievements();


    }


}
