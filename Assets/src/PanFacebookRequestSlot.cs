/*
 * Holds one request slot's UI references and sender details, and caches the shared gift and social
 * controllers from the singleton when it wakes.
 */
using UnityEngine;

public class PanFacebookRequestSlot : MonoBehaviour
{
    public UILabel LabelTop;
    public UILabel LabelExplanation;

    public UISprite RequestSymbolSprite;

    public UITexture ProfilePicture;

    public UIAtlas GiftTypeSymbolAtlas;

    public string Index { get; set; }

    public RequestSlotType RequestSlotType { get; set; }

    protected GiftController GiftController;
    protected SocialController SocialControl;

    protected LegendaryLibrary.Models.General.SocialData.GiftTypes GiftType;
    protected string FacebookName;
    protected string FacebookFromId;
    protected string FacebookId;

    /// <summary>
    /// Awake runs before OnEnable and Start, so the cached controllers are set before other code on
    /// this object reads them.
    /// </summary>
    private void Awake()
    {
        GiftController = LegendaryTeam.Instance.CommonUIController.GiftController;
        SocialControl = LegendaryTeam.Instance.SocialControl;
    }
}
