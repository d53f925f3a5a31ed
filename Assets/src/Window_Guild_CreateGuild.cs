/*
 * Drives the create-guild form. On enable it resets both inputs, the public/private toggles and
 * the flag preview, and sets the shared guild title. The two counter methods enable the create
 * button only while the name is 4 to 14 characters and the description is at most 140. CreateGuild
 * then checks that a name is present and that the player has enough gold for the fee read in
 * Awake. It then hands the name, description and privacy to the guild list controller.
 */
using LegendaryLibrary.Models.Documents.Guild;
using UnityEngine;
using Assets.Scripts.GUI.Window;

public class Window_Guild_CreateGuild : MonoBehaviour {

	public UIInput GuildNameInput;
	public UIInput GuildDescriptionInput;
	public UILabel GuildPriceLabel;
	public UILabel GUildNameCharacterWarningLabel;
	public UILabel GUildDescriptionCharacterWarningLabel;
	public UISprite CreateGuildButton;
	public int GuildCreatePriceRequirement { get; set; }
	public UIToggle TooglePublicGuild;
	public UIToggle TogglePrivateGuild;

	public UISprite FlagSprite;
	public UISprite FlagIconSprite;
	public UISprite FlagBackgroundSprite;

	private LegendaryTeam _lt;

	private readonly int _maxGuildNameCharacterAmount = 14;
	private readonly int _minGuildNameCharacterAmount = 4;
	private readonly int _maxGuildDescriptionCharacterAmount = 140;

	public LegendaryTeam LT
	{
		get { return _lt ?? (_lt = LegendaryTeam.Instance); }
	}

    private void Awake()
    {
		// The fee is read once when the component awakes; a later change to the server constant is
		// not picked up here.
		GuildCreatePriceRequirement = LT.GameServerConstants.GuildCreateFee;
    }

    void OnEnable () {
		LT.GuildController.LabelCommonNoObjectTitle.gameObject.SetActive(false);

		LT.GuildController.LabelCommonGuildTitle.text = Loc.Guild_Create_Title;

		LT.GuildController.LabelCommonGuildTitle.transform.localPosition = new Vector3(-70, 285, 0);

		LT.GuildController.LabelCommonGuildTitle.gameObject.SetActive(true);

		GuildPriceLabel.text = GuildCreatePriceRequirement.ToString();

		GuildNameInput.value = string.Empty;
		GuildDescriptionInput.value = string.Empty;

		LT.GuildController.FlagCustomizationController.Window_EditFlag.SetDefaultFlagVisual();

		// Each opening of the window starts as a public guild.
		TooglePublicGuild.value = true;
		TogglePrivateGuild.value = false;
		WindowController.Instance.SetVisibleResourceBars(VisibleResourceBars.None);
	}

	private bool CheckGuildRequirements()
	{

		// Only emptiness and gold are checked here; the length limits act by disabling the button.
		if (string.IsNullOrEmpty(GuildNameInput.value))
		{
			LT.InformationScreenController.InitializeInformationScreen(InformationScreenTypes.Information, Loc.Guild_Create_EnterName);
			return false;
		}

		if (LT.UserData.Gold < GuildCreatePriceRequirement)
		{
			LT.InformationScreenController.InitializeInformationScreen(InformationScreenTypes.Information, Loc.Guild_Create_InsufficentFunds);
			return false;
		}

		return true;
	}

	public void CreateGuild()
	{
		if (!CheckGuildRequirements()) return;

		// The private flag is the inverse of the public toggle; TogglePrivateGuild is not read.
		LT.GuildController.GuildListWindowController.CreateGuild(GuildNameInput.value, GuildDescriptionInput.value, !TooglePublicGuild.value);
	}

	public void UpdateFeatureVisuals(GuildVisuals guildVisual)
	{
		LT.GuildController.PlaceFlagVisual(guildVisual, ref FlagSprite, ref FlagIconSprite,ref FlagBackgroundSprite);
	}

	/// <summary>
	/// Disables the button (collider off, alpha 0.6) when the name is over 14 or under 4
	/// characters; "Abc", at 3, gets the minimum warning. A valid name re-enables the button only
	/// if the description is also within 140, so each counter respects the other's limit.
	/// </summary>
	public void NameInputFieldCharacterCounter()
	{

		if (GuildNameInput.value.Length > _maxGuildNameCharacterAmount)
		{
			GUildNameCharacterWarningLabel.gameObject.SetActive(true);
			GUildNameCharacterWarningLabel.text = Loc.Guild_MaxCharacterNameWarning;
			CreateGuildButton.GetComponent<BoxCollider>().enabled = false;
			CreateGuildButton.alpha = 0.6f;
		}
		else if (GuildNameInput.value.Length < _minGuildNameCharacterAmount)
		{
			GUildNameCharacterWarningLabel.gameObject.SetActive(true);
			GUildNameCharacterWarningLabel.text = Loc.Guild_MinCharacterNameWarning;
			CreateGuildButton.GetComponent<BoxCollider>().enabled = false;
			CreateGuildButton.alpha = 0.6f;
		}
		else
		{
			GUildNameCharacterWarningLabel.gameObject.SetActive(false);
			
			if (GuildDescriptionInput.value.Length <= _maxGuildDescriptionCharacterAmount)
			{
				CreateGuildButton.GetComponent<BoxCollider>().enabled = true;
				CreateGuildButton.alpha = 1;
			}
			
		}
	}

	/// <summary>
	/// Mirrors the name counter. Over 140 characters shows the description warning and disables the
	/// button; otherwise the button comes back only when the name is 4 to 14 characters.
	/// </summary>
	public void DescriptionInputFieldCharacterCounter()
	{
		

		if (GuildDescriptionInput.value.Length > _maxGuildDescriptionCharacterAmount)
		{
			GUildDescriptionCharacterWarningLabel.gameObject.SetActive(true);
			CreateGuildButton.GetComponent<BoxCollider>().enabled = false;
			CreateGuildButton.alpha = 0.6f;
		}
		else
		{
			GUildDescriptionCharacterWarningLabel.gameObject.SetActive(false);
			if (GuildNameInput.value.Length <= _maxGuildNameCharacterAmount &&
			    GuildNameInput.value.Length >= _minGuildNameCharacterAmount)
			{
				CreateGuildButton.GetComponent<BoxCollider>().enabled = true;
				CreateGuildButton.alpha = 1;
			}
		}

		
	}
}
