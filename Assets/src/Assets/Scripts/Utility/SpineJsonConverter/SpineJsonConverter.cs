/*
 * Rewrites the text of a Spine skeleton JSON export for one named character by plain,
 * case-sensitive substring replacement, without parsing the JSON. ConvertSpineJson first picks a
 * character-specific list of renames and folder-prefix removals by exact match on the character
 * string. It then applies a shared list, partly built from that same string, that normalises armor
 * and weapon slot names. Each Replace runs over the whole text and sees the output of every
 * earlier one, so the order of the calls decides the result. An unrecognised character skips the
 * switch and gets only the shared list.
 */
using System;
using System.Collections.Generic;

namespace Assets.Scripts.Utility.SpineJsonConverter
{
    public static class SpineJsonConverter
    {
        private static Dictionary<String, Int32> amm;
		/// <summary>
		/// Returns a new string, and jsonText must not be null because the first Replace call on it
		/// would throw. Each pattern matches anywhere in the text, including inside longer names,
		/// so a rule can hit more than one name: 'mouth4' also turns 'mouth45' into 'mouth35'. An
		/// empty jsonText comes back empty, which the window treats as a failure.
		/// </summary>
		public static string ConvertSpineJson(string jsonText, string character)
		{
			var convertedJson = jsonText;

            // The match is exact and case-sensitive, so 'hunter' or 'Hunter ' selects no case and
            // only the shared renames below run.
            switch (character)
            {
                case "Gladiator":
                    {
                        
                        // Slot renames come first, then folder prefixes are removed so paths are
                        // left as bare names; for example, 'gladiator_armor/Lion/helmet' becomes
                        // 'helmet'.
                        convertedJson = convertedJson.Replace("mouth4", "mouth3");
                        convertedJson = convertedJson.Replace("gladiator_armor/Axe/", string.Empty);
                        convertedJson = convertedJson.Replace("gladiator_armor/Forest/", string.Empty);
                        convertedJson = convertedJson.Replace("gladiator_armor/Goat/", string.Empty);
                        convertedJson = convertedJson.Replace("gladiator_armor/Lion/", string.Empty);
                        convertedJson = convertedJson.Replace("gladiator_armor/Raptor/", string.Empty);
                        convertedJson = convertedJson.Replace("gladiator_armor/Rhino/", string.Empty);
                        convertedJson = convertedJson.Replace("gladiator_armor/Turtle/", string.Empty);
                        convertedJson = convertedJson.Replace("Armors/Gladiator/GladiatorArenaArmor/", string.Empty);
                        convertedJson = convertedJson.Replace("Armors/Gladiator/GladiatorAztecsArmor/", string.Empty);
                        convertedJson = convertedJson.Replace("Armors/Gladiator/GladiatorDarknessArmor/", string.Empty);
                        convertedJson = convertedJson.Replace("Armors/Gladiator/GladiatorOgreSlayerArmor/", string.Empty);
                        convertedJson = convertedJson.Replace("Armors/Gladiator/GladiatorSkylightArmor/", string.Empty);
                        convertedJson = convertedJson.Replace("Armors/Gladiator/GladiatorSpartanArmor/", string.Empty);
                        // The quotes and trailing comma are part of the pattern. Only a quoted
                        // value exactly equal to forestArmorLegLeft and directly followed by a
                        // comma is renamed; the same name followed by a colon or a bracket is left
                        // as it is.
                        convertedJson = convertedJson.Replace("\"forestArmorLegLeft\",", "\"goatArmorLegLeft\",");
                        // The two InGameSize prefixes do not contain one another, so their order
                        // relative to each other does not change the result.
                        convertedJson = convertedJson.Replace("Gladiator/InGameSize/", string.Empty);
                        convertedJson = convertedJson.Replace("Gladiator/Basic/InGameSize/", string.Empty);
                        break;
                    }
                case "Hunter":
                    {
                        convertedJson = convertedJson.Replace("mouth4", "mouth3");
                        // Repairs the transposed spelling wherever it appears, for example turning
                        // 'legRgiht' into 'legRight'.
                        convertedJson = convertedJson.Replace("Rgiht", "Right");
                        convertedJson = convertedJson.Replace("Armors/Hunter/Arrow/", string.Empty);
                        convertedJson = convertedJson.Replace("Armors/Hunter/Bee/", string.Empty);
                        convertedJson = convertedJson.Replace("Armors/Hunter/Eagle/", string.Empty);
                        convertedJson = convertedJson.Replace("Armors/Hunter/Frog/", string.Empty);
                        convertedJson = convertedJson.Replace("Armors/Hunter/Spider/", string.Empty);
                        convertedJson = convertedJson.Replace("Armors/Hunter/Tick/", string.Empty);
                        convertedJson = convertedJson.Replace("Armors/Hunter/Wing/", string.Empty);
                        convertedJson = convertedJson.Replace("Armors/Hunter/HunterApolloArmor/", string.Empty);
                        convertedJson = convertedJson.Replace("Armors/Hunter/HunterDarknessArmor/", string.Empty);
                        convertedJson = convertedJson.Replace("Armors/Hunter/HunterDustmanArmor/", string.Empty);
                        convertedJson = convertedJson.Replace("Armors/Hunter/HunterPirateArmor/", string.Empty);
                        convertedJson = convertedJson.Replace("Armors/Hunter/HunterSkylightArmor/", string.Empty);
                        convertedJson = convertedJson.Replace("Armors/Hunter/HunterWarlordArmor/", string.Empty);
                        // The broad 'Hunter/' strip must stay after the specific
                        // 'Armors/Hunter/...' removals. If it ran first, 'Armors/Hunter/Bee/'
                        // would become 'Armors/Bee/', which no later rule removes. It also deletes
                        // 'Hunter/' anywhere else in the text.
                        convertedJson = convertedJson.Replace("Hunter/", string.Empty);
                        
                        break;
                    }
                case "Assassin":
                    {
						convertedJson = convertedJson.Replace("mouth4", "mouth3");
						// Both misspelt forms fold into 'diamond2'. Since 'diamond2' contains
						// neither pattern, running the conversion again leaves it unchanged.
						convertedJson = convertedJson.Replace("diamon25", "diamond2");
						convertedJson = convertedJson.Replace("d'amond2", "diamond2");
                        convertedJson = convertedJson.Replace("basicDagger", "basicWeaponMainHand");
						convertedJson = convertedJson.Replace("Armors/Assassin/Lizard/", string.Empty);
						convertedJson = convertedJson.Replace("Armors/Assassin/Owl/", string.Empty);
						convertedJson = convertedJson.Replace("Armors/Assassin/Scream/", string.Empty);
						convertedJson = convertedJson.Replace("Armors/Assassin/Shadow/", string.Empty);
						convertedJson = convertedJson.Replace("Armors/Assassin/Star/", string.Empty);
						convertedJson = convertedJson.Replace("Armors/Assassin/YingYang/", string.Empty);
						convertedJson = convertedJson.Replace("Armors/Assassin/Leo/", string.Empty);
						convertedJson = convertedJson.Replace("Armors/Assassin/AssassinSpannerArmor/", string.Empty);
						convertedJson = convertedJson.Replace("Armors/Assassin/AssassinSkylightArmor/", string.Empty);
						convertedJson = convertedJson.Replace("Armors/Assassin/AssassinKranosArmor/", string.Empty);
						convertedJson = convertedJson.Replace("Armors/Assassin/AssassinDarknessArmor/", string.Empty);
						convertedJson = convertedJson.Replace("Armors/Assassin/AssassinBatwingArmor/", string.Empty);
						convertedJson = convertedJson.Replace("Armors/Assassin/AssassinBanditArmor/", string.Empty);
						convertedJson = convertedJson.Replace("Gladiator/InGameSize/", string.Empty);
                        convertedJson = convertedJson.Replace("Assasian/", string.Empty);
                        break;
                    }
                case "Mortal":
                    {
                        convertedJson = convertedJson.Replace("mouth5", "mouth3");
                        convertedJson = convertedJson.Replace("mouth4", "mouth3");
                        convertedJson = convertedJson.Replace("Rgiht", "Right");
                        // The match is case-sensitive, so the produced 'eyeBrowRight' is not
                        // matched again, while a longer 'eyebrowrightx' would become
                        // 'eyeBrowRightx'.
                        convertedJson = convertedJson.Replace("eyebrowright", "eyeBrowRight");
                        convertedJson = convertedJson.Replace("eyebrowleft", "eyeBrowLeft");
                        // 'deye2' must be replaced before 'deye'. In the other order, 'deye2'
                        // would first become 'eyePower12', and the eyePower2 rule would never
                        // match.
                        convertedJson = convertedJson.Replace("deye2", "eyePower2");
                        convertedJson = convertedJson.Replace("deye", "eyePower1");
                        convertedJson = convertedJson.Replace("yangWeaponOffHand", "yangWeaponMainHand");
                        convertedJson = convertedJson.Replace("Armors/Monk/Ice/", string.Empty);
                        convertedJson = convertedJson.Replace("Armors/Monk/Bull/", string.Empty);
                        convertedJson = convertedJson.Replace("Armors/Monk/Crow/", string.Empty);
                        convertedJson = convertedJson.Replace("Armors/Monk/Hell/", string.Empty);
                        convertedJson = convertedJson.Replace("Armors/Monk/Nova/", string.Empty);
                        convertedJson = convertedJson.Replace("Armors/Monk/Samurai/", string.Empty);
                        convertedJson = convertedJson.Replace("Armors/Monk/Yang/", string.Empty);
                        convertedJson = convertedJson.Replace("Armors/Monk/MonkAuqaArmor/", string.Empty);
                        convertedJson = convertedJson.Replace("Armors/Monk/MonkBloodHornArmor/", string.Empty);
                        convertedJson = convertedJson.Replace("Armors/Monk/MonkDarknessArmor/", string.Empty);
                        convertedJson = convertedJson.Replace("Armors/Monk/MonkHephaistosArmor/", string.Empty);
                        convertedJson = convertedJson.Replace("Armors/Monk/MonkMacRhinoArmor/", string.Empty);
                        convertedJson = convertedJson.Replace("Armors/Monk/MonkSkylightArmor/", string.Empty);
                        // Only text containing 'Mortal/' is affected. The armor folders above sit
                        // under 'Armors/Monk/', so any unlisted 'Armors/Monk/...' path is kept as
                        // it is.
                        convertedJson = convertedJson.Replace("Mortal/", string.Empty);

                        break;
                    }
                case "Paladin":
                    {
                        convertedJson = convertedJson.Replace("mouth5", "mouth3");
                        convertedJson = convertedJson.Replace("mouth4", "mouth3");
                        // These capital-B names are not caught by the shared 'BasicWeapon' rule at
                        // the end, because neither 'BasicSword' nor 'BasicShield' contains it.
                        convertedJson = convertedJson.Replace("BasicSword", "basicWeaponMainHand");
                        convertedJson = convertedJson.Replace("BasicShield", "basicWeaponOffHand");
                        convertedJson = convertedJson.Replace("Armors/Paladin/Cobra/", string.Empty);
                        convertedJson = convertedJson.Replace("Armors/Paladin/Elhant/", string.Empty);
                        convertedJson = convertedJson.Replace("Armors/Paladin/Gold/", string.Empty);
                        convertedJson = convertedJson.Replace("Armors/Paladin/Jannisary/", string.Empty);
                        convertedJson = convertedJson.Replace("Armors/Paladin/King/", string.Empty);
                        convertedJson = convertedJson.Replace("Armors/Paladin/Tiger/", string.Empty);
                        convertedJson = convertedJson.Replace("Armors/Paladin/Wolf/", string.Empty);
						convertedJson = convertedJson.Replace("Armors/Paladin/PaladinAthenaArmor/", string.Empty);
						convertedJson = convertedJson.Replace("Armors/Paladin/PaladinDarknessArmor/", string.Empty);
						convertedJson = convertedJson.Replace("Armors/Paladin/PaladinGreenFangArmor/", string.Empty);
						convertedJson = convertedJson.Replace("Armors/Paladin/PaladinOtobotArmor/", string.Empty);
						convertedJson = convertedJson.Replace("Armors/Paladin/PaladinPharaohGuardArmor/", string.Empty);
						convertedJson = convertedJson.Replace("Armors/Paladin/PaladinSkylightArmor/", string.Empty);
                        // This strip must run after the specific ones. Run first, it would turn
                        // 'Armors/Paladin/PaladinAthenaArmor/x' into
                        // 'Armors/PaladinAthenaArmor/x', which the specific rule above no longer
                        // matches.
                        convertedJson = convertedJson.Replace("Paladin/", string.Empty);

                        break;
                    }
                case "Priest":
                    {
                        convertedJson = convertedJson.Replace("mouth", "mouth1");
                        convertedJson = convertedJson.Replace("mouth15", "mouth3");
                        convertedJson = convertedJson.Replace("mouth14", "mouth3");
						convertedJson = convertedJson.Replace("BasicLight", "basicWeaponMainHand");
						convertedJson = convertedJson.Replace("BasicGlint", "basicSupport");
						convertedJson = convertedJson.Replace("BasicRelic", "basicArmorLegLeft");
						convertedJson = convertedJson.Replace("Armors/Priest/Common/", string.Empty);
						convertedJson = convertedJson.Replace("Armors/Priest/Bead/", string.Empty);
						convertedJson = convertedJson.Replace("Armors/Priest/Candy/", string.Empty);
						convertedJson = convertedJson.Replace("Armors/Priest/Cat/", string.Empty);
						convertedJson = convertedJson.Replace("Armors/Priest/Holy/", string.Empty);
						convertedJson = convertedJson.Replace("Armors/Priest/Purple/", string.Empty);
						convertedJson = convertedJson.Replace("Armors/Priest/RedHood/", string.Empty);
						convertedJson = convertedJson.Replace("Armors/Priest/Soul/", string.Empty);
						convertedJson = convertedJson.Replace("Armors/Priest/PirestAfroditArmor/", string.Empty);
						convertedJson = convertedJson.Replace("Armors/Priest/PirestBearArmor/", string.Empty);
						convertedJson = convertedJson.Replace("Armors/Priest/PirestMachineArmor/", string.Empty);
						convertedJson = convertedJson.Replace("Armors/Priest/PirestMonasteryArmor/", string.Empty);
						convertedJson = convertedJson.Replace("Armors/Priest/PriestDarknessArmor/", string.Empty);
						convertedJson = convertedJson.Replace("Armors/Priest/PriestSkylightArmor/", string.Empty);
                        convertedJson = convertedJson.Replace("Priest/", string.Empty);

                        break;
                    }
                case "Wizard":
                    {
						convertedJson = convertedJson.Replace("basicStaff", "basicWeaponMainHand");
						convertedJson = convertedJson.Replace("basicGolem", "basicWeaponOffHand");
						convertedJson = convertedJson.Replace("basicArmorRing", "basicArmorLegLeft");
						convertedJson = convertedJson.Replace("Armors/Wizard/Tree/", string.Empty);
						convertedJson = convertedJson.Replace("Armors/Wizard/Cloud/", string.Empty);
						convertedJson = convertedJson.Replace("Armors/Wizard/Dark/", string.Empty);
						convertedJson = convertedJson.Replace("Armors/Wizard/Grey/", string.Empty);
						convertedJson = convertedJson.Replace("Armors/Wizard/Leaf/", string.Empty);
						convertedJson = convertedJson.Replace("Armors/Wizard/Oz/", string.Empty);
						convertedJson = convertedJson.Replace("Armors/Wizard/Sea/", string.Empty);
						convertedJson = convertedJson.Replace("Armors/Wizard/Tree/", string.Empty);
						convertedJson = convertedJson.Replace("Armors/Wizard/WizardDarknessArmor/", string.Empty);
						convertedJson = convertedJson.Replace("Armors/Wizard/WizardMushroomArmor/", string.Empty);
						convertedJson = convertedJson.Replace("Armors/Wizard/WizardRootArmor/", string.Empty);
						convertedJson = convertedJson.Replace("Armors/Wizard/WizardSharkArmor/", string.Empty);
						convertedJson = convertedJson.Replace("Armors/Wizard/WizardSkylightArmor/", string.Empty);
						convertedJson = convertedJson.Replace("Armors/Wizard/WizardZeusArmor/", string.Empty);
                        convertedJson = convertedJson.Replace("Wizard/", string.Empty);

                        break;
                    }
                case "Sinlord":
                    {
                        convertedJson = convertedJson.Replace("mouth5", "mouth3");
                        convertedJson = convertedJson.Replace("mouth4", "mouth3");
						convertedJson = convertedJson.Replace("basicStaff", "basicWeaponMainHand");
						// 'minion' matches inside longer names too, so 'minionHead' would become
						// 'basicWeaponOffHandHead'.
						convertedJson = convertedJson.Replace("minion", "basicWeaponOffHand");
						convertedJson = convertedJson.Replace("Armors/Sinlord/Demon/", string.Empty);
						convertedJson = convertedJson.Replace("Armors/Sinlord/Diablo/", string.Empty);
						convertedJson = convertedJson.Replace("Armors/Sinlord/Fear/", string.Empty);
						convertedJson = convertedJson.Replace("Armors/Sinlord/Ghoul/", string.Empty);
						convertedJson = convertedJson.Replace("Armors/Sinlord/Shock/", string.Empty);
						convertedJson = convertedJson.Replace("Armors/Sinlord/Vader/", string.Empty);
						convertedJson = convertedJson.Replace("Armors/Sinlord/Zero/", string.Empty);
						convertedJson = convertedJson.Replace("Armors/Sinlord/SinlordDarknessArmor/", string.Empty);
						convertedJson = convertedJson.Replace("Armors/Sinlord/SinlordHadesArmor/", string.Empty);
						convertedJson = convertedJson.Replace("Armors/Sinlord/SinlordHazardArmor/", string.Empty);
						convertedJson = convertedJson.Replace("Armors/Sinlord/SinlordLichArmor/", string.Empty);
						convertedJson = convertedJson.Replace("Armors/Sinlord/SinlordSkylightArmor/", string.Empty);
						convertedJson = convertedJson.Replace("Armors/Sinlord/SinlordToxicArmor/", string.Empty);
                        convertedJson = convertedJson.Replace("Sinlord/", string.Empty);

                        break;
                    }

            }
            

			// The shared rules run on every call, and the character name is spliced into the
			// patterns: with 'Hunter', this line turns 'HunterArmorBasicRightHand' into
			// 'basicArmorHandRight'. These prefixed rules must precede the generic ones below. If
			// the generic 'ArmorLeftLeg' rule ran first, 'HunterArmorLeftLeg' would end as
			// 'HunterArmorLegLeft' instead of 'basicArmorLegLeft'.
			convertedJson = convertedJson.Replace(string.Format("{0}ArmorBasicRightHand", character), "basicArmorHandRight");
			convertedJson = convertedJson.Replace(string.Format("{0}ArmorBasicLeftHand", character), "basicArmorHandLeft");
			convertedJson = convertedJson.Replace(string.Format("{0}ArmorBasicChest", character), "basicArmorChest");
			// 'ArmorBasicRightLeg' and 'ArmorRightLeg' do not contain one another, so both
			// spellings reach the same slot independently.
			convertedJson = convertedJson.Replace(string.Format("{0}ArmorBasicRightLeg", character), "basicArmorLegRight");
			convertedJson = convertedJson.Replace(string.Format("{0}ArmorRightLeg", character), "basicArmorLegRight");
			convertedJson = convertedJson.Replace(string.Format("{0}ArmorBasicLeftLeg", character), "basicArmorLegLeft");
			convertedJson = convertedJson.Replace(string.Format("{0}ArmorLeftLeg", character), "basicArmorLegLeft");
			convertedJson = convertedJson.Replace(string.Format("{0}ArmorBasicChest", character), "chest");
			convertedJson = convertedJson.Replace(string.Format("{0}ArmorHead", character), "basicArmorHelmet");
			convertedJson = convertedJson.Replace(string.Format("{0}ArmorBasicHead", character), "basicArmorHelmet");
			// From here on, the patterns ignore the character name and apply to any prefix.
			// Matching is case-sensitive, so the 'HandRight' names produced above are untouched,
			// while 'rightHandGlove' becomes 'ArmorHandRightGlove'.
			convertedJson = convertedJson.Replace("rightHand", "ArmorHandRight");
			convertedJson = convertedJson.Replace("leftHand", "ArmorHandLeft");
			// Catches hand names whose prefix is not the character name, for example turning
			// 'lionArmorRightHand' into 'lionArmorHandRight'.
			convertedJson = convertedJson.Replace("ArmorRightHand", "ArmorHandRight");
			convertedJson = convertedJson.Replace("ArmorLeftHand", "ArmorHandLeft");
			// Does the same for legs, for example turning 'goatArmorLeftLeg' into
			// 'goatArmorLegLeft'.
			convertedJson = convertedJson.Replace("ArmorLeftLeg", "ArmorLegLeft");
			convertedJson = convertedJson.Replace("ArmorRightLeg", "ArmorLegRight");
			convertedJson = convertedJson.Replace("basicArmorHead", "basicArmorHelmet");
            // Only capital-B text matches, so the lowercase 'basicWeaponMainHand' written by
            // earlier rules is not expanded again.
            convertedJson = convertedJson.Replace("BasicWeapon", "basicWeaponMainHand");
			

			// Nothing here signals failure, so a non-null input always yields a non-null string,
			// and the caller's empty check only catches an empty result.
			return convertedJson;
		}
    }
}
