/*
 * Guild change kinds as bytes 0 to 2. The three later names alias Visuals, Description and
 * Privacy.
 */
namespace LegendaryLibrary.Models.General.Activity {
    public enum GuildFeaturesChangedActivityTypes : byte {
        Visuals,
        Description,
        Privacy,
        DescriptionChanged = Description,
        PrivacyChanged = Privacy,
        UpdatedVisuals = Visuals
    }
}
