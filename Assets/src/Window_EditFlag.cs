/*
 * Holds the guild flag being edited: a shape and an icon, each with a colour. The flag exists both
 * as the committed GuildVisual and as working fields that the buttons change. Arrow buttons step
 * wrapping indexes for the part named by CurrentSelectedBannerAssetType. Swatches recolour
 * whichever sprite BannerAssetType names, and the random button builds a light/dark pair.
 * FlagCustomizationComplete either turns the working fields into a new GuildVisual and pushes it
 * out, or resets them from GuildVisual, and then refreshes previews in the create-guild and
 * profile windows.
 */
using System.Collections.Generic;
using LegendaryLibrary.Models.Documents.Guild;
using UnityEngine;

public class Window_EditFlag : MonoBehaviour
{
    #region Public Properties

    public UISprite BannerSprite;
    public UISprite BannerIconSprite;
    public UISprite BannerBackgroundSprite;
    /// <summary>
    /// The committed flag. When SetFlagVisual, GetFlagVisual or OnEnable find it null, they build
    /// the default flag.
    /// </summary>
    public GuildVisuals GuildVisual;
    /// <summary>
    /// Set by any arrow or swatch change; it decides whether FlagCustomizationComplete commits the
    /// working fields or resets them.
    /// </summary>
    public bool IsFlagChanged;

    /// <summary>
    /// Working indexes. Each setter wraps its index, renames or tints a sprite, and updates the
    /// matching working field.
    /// </summary>
    private int _selectedFlagIndex;
    private int _selectedFlagIconIndex;
    private int _selectedFlagColorIndex;
    private int _selectedFlagIconColorIndex;

    private GuildColors _flagColor;
    private GuildColors _flagIconColor;
    private GuildFlagIconTypes _flagIconType;
    private GuildFlagTypes _flagType;

    /// <summary>
    /// Rebuilt by setColorLists before each random pick, with eight colours in each list.
    /// </summary>
    private List<GuildColors> LightColorList;
    private List<GuildColors> DarkColorList;

    private byte[] _bytes;
    /// <summary>
    /// The part the arrow buttons change, set by the tab buttons.
    /// </summary>
    public BannerAssetTypes CurrentSelectedBannerAssetType;
    /// <summary>
    /// The sprite a colour swatch recolours, either the banner or the icon.
    /// </summary>
    private SelectedBannerAssetType _selectedBannerAssetType;

    public FlagType CurrentFlagType { get; set; }

    public SelectedBannerAssetType BannerAssetType
    {
        get { return _selectedBannerAssetType; }
        set { _selectedBannerAssetType = value; }
    }

    public int SelectedFlagIndex
    {
        get { return _selectedFlagIndex; }
        set
        {
            _selectedFlagIndex = value;
            // Wraps over ten shapes: stepping right from 9 gives 10, which becomes 0, and stepping
            // left from 0 gives -1, which becomes 9.
            if (_selectedFlagIndex == 10)
            {
                _selectedFlagIndex = 0;
            }
            else if (_selectedFlagIndex < 0)
            {
                _selectedFlagIndex = 9;
            }
            // The sprite name is "flag" followed by the enum member's name, and the background
            // uses the same sprite as the banner.
            BannerSprite.spriteName = "flag" + ((GuildFlagTypes)_selectedFlagIndex);
            BannerBackgroundSprite.spriteName = "flag" + ((GuildFlagTypes)_selectedFlagIndex);
            _flagType = (GuildFlagTypes)_selectedFlagIndex;
        }
    }

    public int SelectedFlagIconIndex
    {
        get { return _selectedFlagIconIndex; }
        set
        {
            _selectedFlagIconIndex = value;
            if (_selectedFlagIconIndex == 10)
            {
                _selectedFlagIconIndex = 0;
            }
            else if (_selectedFlagIconIndex < 0)
            {
                _selectedFlagIconIndex = 9;
            }
            // The icon sprite name is the lower-cased enum member name followed by "Icon".
            BannerIconSprite.spriteName = ((GuildFlagIconTypes)_selectedFlagIconIndex).ToString().ToLower() + "Icon";
            _flagIconType = (GuildFlagIconTypes)_selectedFlagIconIndex;
        }
    }

    public int SelectedFlagColorIndex
    {
        get { return _selectedFlagColorIndex; }
        set
        {
            _selectedFlagColorIndex = value;
            // Wraps over sixteen colours: 16 becomes 0 and -1 becomes 15.
            if (_selectedFlagColorIndex == 16)
            {
                _selectedFlagColorIndex = 0;
            }
            else if (_selectedFlagColorIndex < 0)
            {
                _selectedFlagColorIndex = 15;
            }
            // The index is cast straight to GuildColors and looked up in the guild controller's
            // colour table.
            BannerSprite.color = LegendaryTeam.Instance.GuildController.ColorDict[(GuildColors)_selectedFlagColorIndex];
            _flagColor = (GuildColors)_selectedFlagColorIndex;
        }
    }

    public int SelectedFlagIconColorIndex
    {
        get { return _selectedFlagIconColorIndex; }
        set
        {
            _selectedFlagIconColorIndex = value;
            if (_selectedFlagIconColorIndex == 16)
            {
                _selectedFlagIconColorIndex = 0;
            }
            else if (_selectedFlagIconColorIndex < 0)
            {
                _selectedFlagIconColorIndex = 15;
            }
            BannerIconSprite.color = LegendaryTeam.Instance.GuildController.ColorDict[(GuildColors)_selectedFlagIconColorIndex];
            _flagIconColor = (GuildColors)_selectedFlagIconColorIndex;
        }
    }

    #endregion Public Properties

    #region Voids

    public void ChangeItem(bool isLeft)
    {
        IsFlagChanged = true;
        // isLeft decrements and otherwise the index increments, and the setter handles
        // wrap-around. For a value outside these four cases, only IsFlagChanged is set.
        switch (CurrentSelectedBannerAssetType)
        {
            case BannerAssetTypes.Flag:
                if (isLeft)
                {
                    SelectedFlagIndex--;
                }
                else
                {
                    SelectedFlagIndex++;
                }
                break;

            case BannerAssetTypes.FlagColor:
                if (isLeft)
                {
                    SelectedFlagColorIndex--;
                }
                else
                {
                    SelectedFlagColorIndex++;
                }
                break;

            case BannerAssetTypes.FlagIcon:
                if (isLeft)
                {
                    SelectedFlagIconIndex--;
                }
                else
                {
                    SelectedFlagIconIndex++;
                }
                break;

            case BannerAssetTypes.FlagIconColor:
                if (isLeft)
                {
                    SelectedFlagIconColorIndex--;
                }
                else
                {
                    SelectedFlagIconColorIndex++;
                }
                break;
        }
    }

    #endregion Voids

    #region Monobehaviour Events

    private void Awake()
    {
        // Starts as Icon, so the first OnEnable flips it to Banner.
        _selectedBannerAssetType = SelectedBannerAssetType.Icon;
    }

    private void OnEnable()
    {
        // Each enable flips BannerAssetType between Banner and Icon.
        switch (_selectedBannerAssetType)
        {
            case SelectedBannerAssetType.Banner:
                BannerAssetType = SelectedBannerAssetType.Icon;
                break;

            case SelectedBannerAssetType.Icon:
                BannerAssetType = SelectedBannerAssetType.Banner;
                break;
        }
        // Gives a fresh editor the default flag, which also refreshes the previews.
        if (GuildVisual == null)
        {
            SetDefaultFlagVisual();
        }
    }

    #endregion Monobehaviour Events

    #region User Interaction Events

    public void SetItemColor(Color colorToSet, GuildColors color)
    {
        IsFlagChanged = true;
        // Only the sprite colour and the working colour change, not the colour index, so a later
        // arrow step on that colour starts from the old index.
        switch (BannerAssetType)
        {
            case SelectedBannerAssetType.Banner:
                BannerSprite.color = colorToSet;
                _flagColor = color;
                break;

            case SelectedBannerAssetType.Icon:
                BannerIconSprite.color = colorToSet;
                _flagIconColor = color;
                break;
        }
    }

    public void FlagCustomizationComplete()
    {
        if (IsFlagChanged)
        {
            // Built from the working fields, so arrow and swatch edits are included.
            GuildVisual = new GuildVisuals
            {
                GuildFlagColor = _flagColor,
                GuildFlagIconColor = _flagIconColor,
                GuildFlagType = _flagType,
                GuildFlagIconType = _flagIconType
            };

            // The loaded guild profile is updated only when one exists.
            if (LegendaryTeam.Instance.GuildController.GuildProfile != null)
            {
                LegendaryTeam.Instance.GuildController.GuildProfile.Visuals = GuildVisual;
            }

            // The serialized visual goes to the profile window's ChangeGuildFeatures.
            LegendaryTeam.Instance.GuildController.GuildMainWindowController.GuildProfileWindow.ChangeGuildFeatures(GetFlagVisual());
            IsFlagChanged = false;
        }
        else
        {
            // With no changes, the working fields are reset from the committed visual, which must
            // not be null here.
            _flagColor = GuildVisual.GuildFlagColor;
            _flagIconColor = GuildVisual.GuildFlagIconColor;
            _flagType = GuildVisual.GuildFlagType;
            _flagIconType = GuildVisual.GuildFlagIconType;
        }
        // The previews refresh in both branches.
        SetFlagPreviewSprites();
    }

    public byte[] GetFlagVisual()
    {
        // A missing visual is replaced by the default, which also updates the sprites and
        // previews, before it is serialized.
        if (GuildVisual == null)
        {
            SetDefaultFlagVisual();
        }
        return GuildVisual.Serialize();
    }

    public void SetFlagPreviewSprites()
    {
        LegendaryTeam.Instance.GuildController.GuildListWindowController.CreateGuildWindow.UpdateFeatureVisuals(GuildVisual);
        LegendaryTeam.Instance.GuildController.GuildMainWindowController.GuildProfileWindow.UpdateFeatureVisuals(GuildVisual);
    }

    public void SetFlagVisual()
    {
        if (GuildVisual == null)
        {
            SetDefaultFlagVisual();
        }
        else
        {
            // Loads the committed visual without refreshing the previews. Shapes go through the
            // index setters, while colours are set on the sprites directly, so the colour indexes
            // keep their old values.
            _flagType = GuildVisual.GuildFlagType;
            _flagIconType = GuildVisual.GuildFlagIconType;
            _flagIconColor = GuildVisual.GuildFlagIconColor;
            _flagColor = GuildVisual.GuildFlagColor;

            SelectedFlagIndex = (int)GuildVisual.GuildFlagType;
            SelectedFlagIconIndex = (int)GuildVisual.GuildFlagIconType;
            BannerSprite.color = LegendaryTeam.Instance.GuildController.ColorDict[GuildVisual.GuildFlagColor];
            BannerIconSprite.color = LegendaryTeam.Instance.GuildController.ColorDict[GuildVisual.GuildFlagIconColor];
        }
    }

    public void SetDefaultFlagVisual()
    {
        // Default flag: the BLANK shape in Gold with a DarkPurple T icon.
        GuildVisual = new GuildVisuals
        {
            GuildFlagColor = GuildColors.Gold,
            GuildFlagType = GuildFlagTypes.BLANK,
            GuildFlagIconColor = GuildColors.DarkPurple,
            GuildFlagIconType = GuildFlagIconTypes.T
        };
        // The working fields are copied before the setters run, and the shape and icon setters
        // then write the same values again.
        _flagType = GuildVisual.GuildFlagType;
        _flagIconType = GuildVisual.GuildFlagIconType;
        _flagIconColor = GuildVisual.GuildFlagIconColor;
        _flagColor = GuildVisual.GuildFlagColor;

        SelectedFlagIndex = (int)GuildVisual.GuildFlagType;
        SelectedFlagIconIndex = (int)GuildVisual.GuildFlagIconType;
        BannerSprite.color = LegendaryTeam.Instance.GuildController.ColorDict[GuildVisual.GuildFlagColor];
        BannerIconSprite.color = LegendaryTeam.Instance.GuildController.ColorDict[GuildVisual.GuildFlagIconColor];

        SetFlagPreviewSprites();
    }

    public void SetRandomFlag()
    {
        setColorLists();
        // The integer Random.Range excludes its maximum, so rand is 0 or 1. 0 gives a dark banner
        // with a light icon, and 1 gives the reverse.
        var rand = Random.Range(0, 2);
        bool isDarkLightOrLightDark = (rand == 0) ? true : false;
        GuildVisuals visuals = null;
        if (isDarkLightOrLightDark)
        {
            // Colours come from list positions chosen by truncating Random.Range(0f, 7f). Shape
            // and icon values come from truncating Random.Range(0f, 10f) through byte.
            visuals = new GuildVisuals
            {
                GuildFlagColor = DarkColorList[(int)Random.Range(0f, 7f)],
                GuildFlagIconColor = LightColorList[(int)Random.Range(0f, 7f)],
                GuildFlagType = (GuildFlagTypes)(byte)Random.Range(0f, 10f),
                GuildFlagIconType = (GuildFlagIconTypes)(byte)Random.Range(0f, 10f)
            };
        }
        else
        {
            visuals = new GuildVisuals
            {
                GuildFlagColor = LightColorList[(int)Random.Range(0f, 7f)],
                GuildFlagIconColor = DarkColorList[(int)Random.Range(0f, 7f)],
                GuildFlagType = (GuildFlagTypes)(byte)Random.Range(0f, 10f),
                GuildFlagIconType = (GuildFlagIconTypes)(byte)Random.Range(0f, 10f)
            };
        }
        // The working fields, sprites and GuildVisual are replaced together while IsFlagChanged
        // stays as it was. A later Complete with no edits therefore resets the working fields to
        // this random flag and keeps it.
        _flagType = visuals.GuildFlagType;
        _flagIconType = visuals.GuildFlagIconType;
        _flagIconColor = visuals.GuildFlagIconColor;
        _flagColor = visuals.GuildFlagColor;

        SelectedFlagIndex = (int)visuals.GuildFlagType;
        SelectedFlagIconIndex = (int)visuals.GuildFlagIconType;
        BannerSprite.color = LegendaryTeam.Instance.GuildController.ColorDict[visuals.GuildFlagColor];
        BannerIconSprite.color = LegendaryTeam.Instance.GuildController.ColorDict[visuals.GuildFlagIconColor];
        GuildVisual = visuals;

        SetFlagPreviewSprites();
    }

    private void setColorLists()
    {
        // Both lists are rebuilt on every call, with eight light and eight dark colours.
        LightColorList = new List<GuildColors> { GuildColors.Light, GuildColors.LightBlue, GuildColors.Mint, GuildColors.Gold, GuildColors.Orange, GuildColors.Pink, GuildColors.Lilac, GuildColors.White };
        DarkColorList = new List<GuildColors> { GuildColors.Black, GuildColors.DarkRed, GuildColors.Red, GuildColors.DarkBlue, GuildColors.Blue, GuildColors.DarkPurple, GuildColors.Purple, GuildColors.DarkGreen };
    }

    #endregion User Interaction Events
}
