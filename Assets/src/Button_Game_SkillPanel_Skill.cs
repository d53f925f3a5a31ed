/*
 * A component with empty Start and Update methods and no fields, so it adds no behaviour.
 */
using UnityEngine;

public class Button_Game_SkillPanel_Skill : MonoBehaviour
{

    #region properties


    #endregion

    #region unity functions

    void Start()
    {

    }

    void Update()
    {

    }

    #endregion

    #region Events


    #endregion
}
