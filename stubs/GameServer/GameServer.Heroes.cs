// Stand-in for the game's game server: hero, party and skill operations, kept on the user's Hero documents.
using System.Collections.Generic;
using System.Linq;
using LegendaryLibrary.Models.Documents.User;
using LegendaryLibrary.Models.General;
using LegendaryLibrary.Models.General.CharacterData;
using LegendaryLibrary.Models.General.ItemData;
using LegendaryLibrary.Models.General.SkillData;
using LegendaryLibrary.Photon.Operations;

namespace LegendaryServer
{
    public sealed partial class GameServer
    {
        /// <summary>
        /// Costs the skill's LearnSkillGoldPrice to learn and that times UpgradeSkillGoldMultiplier
        /// to upgrade, the price the skills window shows and checks.
        /// </summary>
        private void UseSkillPoint(Call c)
        {
            var hero = c.Hero(ParameterCode.DataTypeHeroCharacterId);
            var character = hero == null ? null : CharacterOf(c, hero.CharacterId);
            if (character == null) return;
            if (hero.UnspentSkillPoints <= 0)
            {
                c.Refuse(ErrorCode.NoUnspentSkillPoints);
                return;
            }
            var skillId = c.Int(ParameterCode.HeroSkillId);
            Skill skill;
            if (!character.CharacterSkills.TryGetValue(skillId, out skill))
            {
                c.Refuse(ErrorCode.SkillDoesNotBelongToHero);
                return;
            }
            int spent;
            hero.SpentSkillPoints.TryGetValue(skillId, out spent);
            if (!c.Pay((int)(skill.LearnSkillGoldPrice * (spent != 0 ? Data.Settings.GameServerConstants.UpgradeSkillGoldMultiplier : 1)), 0)) return;
            hero.SpentSkillPoints[skillId] = spent + 1;
            hero.UnspentSkillPoints--;
            c.Set(LocalParameterCode.CharacterId, hero.CharacterId);
            c.Set(LocalParameterCode.SkillId, skillId);
            c.Set(LocalParameterCode.Gold, c.Data.Gold);
        }

        /// <summary>
        /// Costs HeroSkillResetCostCrystal crystals, or the reset count plus one times HeroSkillResetCostGold
        /// gold, as the skills window shows it; then, as the client does, one point stays on the hero's own id.
        /// </summary>
        private void ResetHeroSkills(Call c)
        {
            var paymentType = (PaymentTypes)c.Int(ParameterCode.PaymentType);
            c.Set(LocalParameterCode.PaymentType, (byte)paymentType);
            var constants = Constants(c);
            var hero = constants == null ? null : c.Hero(ParameterCode.DataTypeHeroCharacterId);
            if (hero == null) return;
            if (paymentType == PaymentTypes.Crystal ? !c.Pay(0, constants.HeroSkillResetCostCrystal) : !c.Pay((hero.SkillResetCount + 1) * constants.HeroSkillResetCostGold, 0))
                return;
            hero.SpentSkillPoints.Clear();
            hero.SpentSkillPoints.Add(hero.CharacterId, 1);
            hero.UnspentSkillPoints = (hero.Level - 1) / 2;
            hero.SkillResetCount++;
            c.SetCurrency();
            c.Set(LocalParameterCode.CharacterId, hero.CharacterId);
        }

        private static void SetOnParty(Call c, bool onParty)
        {
            var hero = c.Hero(ParameterCode.DataTypeCharacterType);
            if (hero == null) return;
            hero.IsOnParty = onParty;
            c.Set(LocalParameterCode.CharacterId, (byte)hero.CharacterId);
        }

        private Character CharacterOf(Call c, int characterId)
        {
            Character character;
            if (Data.Settings != null && Data.Settings.Characters.TryGetValue(characterId, out character)) return character;
            c.Refuse(Data.Settings == null ? ErrorCode.MisconfiguredGameConstant : ErrorCode.HeroInvalidCharacterType);
            return null;
        }

        private static Hero NewHero(ServerUser user, Character character)
        {
            var hero = new Hero(character, character.Name);
            if (hero.CharacterStats == null) hero.CharacterStats = new Stat();
            hero.IsOnParty = user.Heroes.Values.Count(h => h.IsOnParty) < 4;
            user.Heroes.Add(hero.CharacterId, hero);
            return hero;
        }

        /// <summary>
        /// A hero costs its character's price, in gold and crystals both, as the client checks.
        /// </summary>
        private void PurchaseHero(Call c)
        {
            var characterId = c.Int(ParameterCode.DataTypeCharacterType);
            c.Set(LocalParameterCode.CharacterId, (byte)characterId);
            if (c.User.Heroes.ContainsKey(characterId))
            {
                c.Refuse(ErrorCode.CharacterAlreadyPurchased);
                return;
            }
            var character = CharacterOf(c, characterId);
            if (character == null || !c.Pay(character.Price.Gold, character.Price.Credit)) return;
            NewHero(c.User, character);
            c.SetCurrency();
        }

        private static Queue<int> EmptySlots(UserData data, Hero hero)
        {
            return new Queue<int>(Enumerable.Range(0, data.MaximumInventorySlotSize).Where(slot => !hero.Inventory.ContainsKey(slot)));
        }

        /// <summary>
        /// Does what the client does with the upgrade: the worn gear goes to free inventory slots,
        /// the upgrade's gear is worn, and (unless it is a goblin's spoil) the hero reaches the
        /// upgrade's level with its skill points counted again. The upgrade is paid in gold, or
        /// in crystals when it has a crystal price.
        /// </summary>
        private void UpgradeHero(Call c)
        {
            var characterId = c.Int(ParameterCode.DataTypeCharacterType);
            var upgradeId = (byte)c.Int(ParameterCode.UpgradeHeroStatId);
            var isGoblinsSpoil = c.Has(ParameterCode.IsGoblinsSpoil) && (bool)c.Get(ParameterCode.IsGoblinsSpoil);
            c.Set(LocalParameterCode.CharacterId, (byte)characterId);
            var character = CharacterOf(c, characterId);
            if (character == null) return;
            CharacterUpgrade upgrade;
            if (!character.Upgrades.TryGetValue(upgradeId, out upgrade))
            {
                c.Refuse(ErrorCode.HeroInvalidCharacterUpgradeStage);
                return;
            }
            Hero hero;
            c.User.Heroes.TryGetValue(characterId, out hero);
            var freeSlots = hero == null ? null : EmptySlots(c.Data, hero);
            if (freeSlots != null && freeSlots.Count < hero.Gear.Count)
            {
                c.Refuse(ErrorCode.HeroInventoryFull);
                return;
            }
            if (!(upgrade.Price.Credit == 0 ? c.Pay(upgrade.Price.Gold, 0) : c.Pay(0, upgrade.Price.Credit))) return;
            if (hero == null)
                hero = NewHero(c.User, character);
            else
                foreach (var worn in hero.Gear.Values)
                    hero.Inventory.Add(freeSlots.Dequeue(), worn);
            hero.Gear = upgrade.Gear.ToDictionary(g => g.Key, g => new UserItem { ItemId = g.Value.ItemId, Level = g.Value.Level });
            if (!isGoblinsSpoil)
            {
                if (hero.Level < upgrade.Level) hero.Level = upgrade.Level;
                if (c.Data.MaxAchievedCharacterLevel < hero.Level) c.Data.MaxAchievedCharacterLevel = hero.Level;
                hero.UnspentSkillPoints = (hero.Level - 1) / 2 + 1 - hero.SpentSkillPoints.Values.Sum();
            }
            c.Set(LocalParameterCode.UpgradeId, upgradeId);
            c.Set(LocalParameterCode.IsGoblinsSpoil, isGoblinsSpoil);
            c.SetCurrency();
        }
    }
}
