/*
 * Saves the guild settings window on click by comparing the description label with the stored old
 * description, and the approval toggle with the stored privacy. If nothing changed it closes the
 * settings window. Otherwise it sends one GuildPreferencesChanged request that holds only the
 * changed fields. Each of the four branches covers one combination of the two flags, so exactly
 * one runs per click.
 */
using System.Collections.Generic;
using LegendaryLibrary.Models.General.Activity;
using LegendaryLibrary.Photon.Operations;
using UnityEngine;
using Assets.Scripts.GUI.Window;

public class Button_Guild_EditPreferences : MonoBehaviour
{
	/// <summary>
	/// Both flags are recomputed at the start of every click and carry nothing between clicks.
	/// </summary>
	private bool _isDescriptionEqualToOldOne;
	private bool _isPrivacyNotChanged;

	private void OnClick()
	{
		_isDescriptionEqualToOldOne = LegendaryTeam.Instance.GuildController.GuildSettings.DescriptionLabel.text.
			Equals(LegendaryTeam.Instance.GuildController.GuildSettings.OldDescription);

		_isPrivacyNotChanged = LegendaryTeam.Instance.GuildController.GuildSettings.IsPrivateBefore ==
		                       LegendaryTeam.Instance.GuildController.GuildSettings.RequiresApprovalToggle.value;

		if (_isDescriptionEqualToOldOne && _isPrivacyNotChanged)
		{
			WindowController.Instance.CloseChildWindow(WindowIdentifiers.Window_Guild_Settings);
		}
		else if (!_isDescriptionEqualToOldOne && !_isPrivacyNotChanged)
		{
			// The approval toggle is sent as 1 when on and -1 when off. This branch carries both
			// fields and tags the request with DescriptionChanged.
			PhotonGameClient.Instance.SendOperationRequest(OperationCode.GuildPreferencesChanged,
				new Dictionary<byte, object>
				{
					{(byte) 112, LegendaryTeam.Instance.GuildController.GuildSettings.DescriptionLabel.text},
					{
						101,
						LegendaryTeam.Instance.GuildController.GuildSettings.RequiresApprovalToggle.value
							? 1
							: -1
					},
					{(byte) 119, GuildFeaturesChangedActivityTypes.DescriptionChanged}
				}, RequestTypes.Default);
		}
		else if (_isDescriptionEqualToOldOne && !_isPrivacyNotChanged)
		{
			PhotonGameClient.Instance.SendOperationRequest(OperationCode.GuildPreferencesChanged,
				new Dictionary<byte, object>
				{
					{
						101,
						LegendaryTeam.Instance.GuildController.GuildSettings.RequiresApprovalToggle.value
							? 1
							: -1
					},
					{(byte) 119, GuildFeaturesChangedActivityTypes.PrivacyChanged}
				}, RequestTypes.Default);
		}
		else if (!_isDescriptionEqualToOldOne && _isPrivacyNotChanged)
		{
			PhotonGameClient.Instance.SendOperationRequest(OperationCode.GuildPreferencesChanged,
				new Dictionary<byte, object>
				{
					{(byte) 112, LegendaryTeam.Instance.GuildController.GuildSettings.DescriptionLabel.text},
					{(byte) 119, GuildFeaturesChangedActivityTypes.DescriptionChanged}
				}, RequestTypes.Default);
		}
	}
}
