// Stand-in for the game's game server: stages, the eternal fight and battles against the computer; energy, progress, scores and experience kept on the user.
using System;
using System.Collections.Generic;
using System.Linq;
using LegendaryLibrary;
using LegendaryLibrary.Models.Documents.User;
using LegendaryLibrary.Models.General.CharacterData;
using LegendaryLibrary.Models.General.GameData;
using LegendaryLibrary.Models.General.ItemData;
using LegendaryLibrary.Models.General.MapData;
using LegendaryLibrary.Models.General.SocialData;
using LegendaryLibrary.Models.General.SpecialRewardBox;
using LegendaryLibrary.Photon.Operations;

namespace LegendaryServer
{
    public sealed partial class GameServer
    {
        /// <summary>
        /// Takes HeroEnergyDeductionAmount energy, or refuses NotEnoughEnergy with the energy kept.
        /// </summary>
        private bool SpendEnergy(Call c)
        {
            var constants = Constants(c);
            if (constants == null) return false;
            if (c.Data.Energy < constants.HeroEnergyDeductionAmount)
            {
                c.Refuse(ErrorCode.NotEnoughEnergy);
                c.SetEnergy();
                return false;
            }
            c.Data.Energy -= constants.HeroEnergyDeductionAmount;
            c.Data.LastEnergyCalculationTime = DateTime.UtcNow;
            c.SetEnergy();
            return true;
        }

        private static void KeepScore(UserData data, int mapId, MapModes mode, int score)
        {
            Dictionary<MapModes, int> scores;
            if (!data.StageScores.TryGetValue(mapId, out scores)) data.StageScores[mapId] = scores = new Dictionary<MapModes, int>();
            int best;
            if (!scores.TryGetValue(mode, out best) || score > best) scores[mode] = score;
        }

        /// <summary>A won stage moves the furthest stage on as the client moves it: the next one of the mode, or past a mode's last to the next mode's first.</summary>
        private void MoveProgress(UserData data, int mapId, MapModes mode)
        {
            if (data.MaxAchievedMapMode != mode || data.MaxAchievedMapId >= mapId) return;
            if (mapId % Data.Settings.GameServerConstants.MapMaximumNumberOfMaps == 0)
            {
                data.MaxAchievedMapId = 0;
                if (data.MaxAchievedMapMode != MapModes.Inferno) data.MaxAchievedMapMode++;
            }
            else if (data.MaxAchievedMapId == mapId - 1)
                data.MaxAchievedMapId++;
        }

        private static byte[] EmptyRewardBox(PlayModes playMode)
        {
            var bs = new ByteStream();
            bs.AddInt32(0);
            bs.AddByte((byte)SpecialRewardBoxTiers.Tier1);
            bs.AddByte((byte)playMode);
            return bs.ToArray();
        }

        /// <summary>
        /// The special reward box of a mode played, kept on the user: a gift for each of the game settings' special rewards
        /// of that mode and the box's tier, its amount the entry's multiplier times a random factor between its bounds (an
        /// item's amount is its id, an upgrade gem's its type in the hundreds).
        /// </summary>
        private byte[] RewardBox(ServerUser user, PlayModes playMode)
        {
            var box = new SpecialRewardBox(new ByteStream(EmptyRewardBox(playMode)));
            foreach (var info in Data.Settings.SpecialRewards.Where(info => info.PlayMode == playMode && info.Tier == box.SpecialRewardBoxTier))
                box.SpecialRewards.Add(new Gift { GiftType = info.GiftType, Amount = (int)(info.AmountMultiplier * (info.RandomMinValue + _random.NextDouble() * (info.RandomMaxValue - info.RandomMinValue))) });
            user.RewardBox = box;
            return box.Serialize();
        }

        /// <summary>
        /// Opens the box's gift at the index, once: given under the keys Window_RewardScreen reads (a hero item to its hero's
        /// first free slot, where there is one), and the box is spent. An index outside the box is refused InvalidRewardIndex.
        /// </summary>
        private void OpenSpecialRewardBox(Call c)
        {
            var box = c.User.RewardBox;
            var index = c.Int(ParameterCode.RewardIndex);
            if (box == null || index >= box.SpecialRewards.Count)
            {
                c.Refuse(ErrorCode.InvalidRewardIndex);
                return;
            }
            var gift = box.SpecialRewards[index];
            var data = c.Data;
            switch (gift.GiftType)
            {
                case GiftTypes.Gold:
                    data.Gold += gift.Amount;
                    c.Set(ParameterCode.Gold, data.Gold);
                    break;
                case GiftTypes.Energy:
                    data.Energy += gift.Amount;
                    c.Set(ParameterCode.Energy, data.Energy);
                    c.Set(ParameterCode.LastEnergyCalculationTime, data.LastEnergyCalculationTime.Ticks);
                    c.Set(ParameterCode.ServerTimeStampKey, DateTime.UtcNow.Ticks);
                    break;
                case GiftTypes.UpgradeGem:
                    AddGems(data.UpgradeGemSlot, (UpgradeGemTypes)(gift.Amount / 100), gift.Amount % 100);
                    c.Set(ParameterCode.UpgradeGemType, (byte)(gift.Amount / 100));
                    c.Set(ParameterCode.UpgradeGemAmount, gift.Amount % 100);
                    break;
                case GiftTypes.HeroItem:
                    Item item;
                    Hero hero;
                    if (Data.Items != null && Data.Items.TryGetValue(gift.Amount, out item) && c.User.Heroes.TryGetValue((int)item.CharacterType, out hero))
                    {
                        var freeSlots = EmptySlots(data, hero);
                        if (freeSlots.Count > 0) hero.Inventory.Add(freeSlots.Dequeue(), new UserItem { ItemId = item.ItemId, Level = 0 });
                    }
                    break;
            }
            c.User.RewardBox = null;
            c.Set(ParameterCode.GiftType, (byte)gift.GiftType);
            c.Set(ParameterCode.Data, gift.Amount);
        }

        /// <summary>
        /// A repick for SpecialRewardRepickCost crystals (RegularCurrency): the discarded gift leaves the box and the rest are shuffled, under
        /// Results, with the crystals left.
        /// </summary>
        private void RepickSpecialRewards(Call c)
        {
            var box = c.User.RewardBox;
            var index = c.Int(ParameterCode.RewardIndex);
            var constants = Constants(c);
            if (constants == null) return;
            if (box == null || index >= box.SpecialRewards.Count)
            {
                c.Refuse(ErrorCode.InvalidRewardIndex);
                return;
            }
            if ((LegendaryLibrary.Models.General.PaymentTypes)c.Int(ParameterCode.PaymentType) != LegendaryLibrary.Models.General.PaymentTypes.RegularCurrency)
            {
                c.Refuse(ErrorCode.AdVideoRewardsDisabled); // no ad is shown here, so no ad pays for a repick
                return;
            }
            if (!c.Pay(0, constants.SpecialRewardRepickCost)) return;
            box.SpecialRewards.RemoveAt(index);
            box.SpecialRewards = box.SpecialRewards.OrderBy(gift => _random.Next()).ToList();
            c.Set(ParameterCode.Results, box.Serialize());
            c.Set(ParameterCode.Crystal, c.Data.Crystal);
        }

        private void BeginStage(Call c)
        {
            c.User.PlayingMapId = c.Int(ParameterCode.DataTypeMapId);
            c.User.PlayingMapMode = (MapModes)c.Int(ParameterCode.MapMode);
            if (!SpendEnergy(c)) return;
            c.Data.LastPlayedMapId = c.User.PlayingMapId;
            c.Data.LastPlayedMapMode = c.User.PlayingMapMode;
            c.Set(LocalParameterCode.MapId, c.User.PlayingMapId);
            c.Set(LocalParameterCode.MapMode, (byte)c.User.PlayingMapMode);
        }

        /// <summary>
        /// Adds experience as the client counts it: levels follow the game's ExperienceTable and
        /// skill points are counted again.
        /// </summary>
        private void AddExperience(ServerUser user, Hero hero, int experience)
        {
            var table = Data.Settings.ExperienceTable;
            hero.Experience += experience;
            while (hero.Level < table.Length && hero.Experience > table[hero.Level])
            {
                hero.Experience -= table[hero.Level];
                hero.Level++;
            }
            hero.UnspentSkillPoints = (hero.Level - 1) / 2 + 1 - hero.SpentSkillPoints.Values.Sum();
            user.Data.MaxAchievedCharacterLevel = Math.Max(user.Data.MaxAchievedCharacterLevel, hero.Level);
        }

        /// <summary>The items a stage can drop for the user's party: of a party hero, of a type the stage drops if any is.</summary>
        private List<Item> DropCandidates(ServerUser user, Stage stage)
        {
            var partyTypes = user.Heroes.Values.Where(h => h.IsOnParty).Select(h => (CharacterTypes)(byte)h.CharacterId).ToList();
            var candidates = Data.Items.Values.Where(i => partyTypes.Contains(i.CharacterType)).ToList();
            var droppable = candidates.Where(i => stage.DroppableItemTypes.Contains(i.ItemType)).ToList();
            return droppable.Count > 0 ? droppable : candidates;
        }

        /// <summary>The map progress as the level window reads it: each stage's drops for the party, one of each type it drops;
        /// as the map's chests read it: each continent's (five stages a continent in each mode's 25, as the map counts them) three tiers in each mode,
        /// unclaimed and empty (no chest contents are kept here).</summary>
        private LegendaryLibrary.Models.General.MapData.MapProgress.MapProgress MapProgressOf(ServerUser user)
        {
            foreach (var stage in Data.Stages ?? new Dictionary<int, Stage>())
            {
                user.MapProgress.DropItems[stage.Key] = DropCandidates(user, stage.Value).GroupBy(item => item.ItemType).Select(type => type.First().ItemId).ToList();
                var continent = (MapTypes)((stage.Key - 1) % 25 / 5 + 1);
                if (stage.Value.MapType == MapTypes.Eternal || user.MapProgress.ContinentRewards.ContainsKey(continent)) continue;
                user.MapProgress.ContinentRewards[continent] = new[] { MapModes.Normal, MapModes.Heroic, MapModes.Legendary }.ToDictionary(mode => mode,
                    mode => Enum.GetValues<LegendaryLibrary.Models.General.MapData.MapProgress.ContinentRewardTier>().ToDictionary(tier => tier, tier => EmptyChest()));
            }
            return user.MapProgress;
        }

        private static LegendaryLibrary.Models.General.MapData.MapProgress.InGameRewardStatus EmptyChest()
        {
            var chest = new LegendaryLibrary.Models.General.MapData.MapProgress.InGameRewardStatus(new ByteStream(new byte[11])); // no amount, unclaimed
            chest.RewardContent.SourceType = LegendaryLibrary.Models.General.RewardData.RewardSourceType.InGameReward;
            return chest;
        }

        /// <summary>
        /// A continent's chest of a mode, as the map shows it: claimable once the continent's stages of that mode hold five
        /// completed tasks a tier (counted over its five stages, as the map counts them), once.
        /// Its content is given under the keys ContinentRewardController reads (an item to its hero's first free slot, a
        /// material's type in the hundreds of its amount); a chest not yet earned is refused MapItemRewardNA, one claimed
        /// InGameRewardAlreadyClaimed.
        /// </summary>
        private void ClaimMapReward(Call c)
        {
            var continent = (MapTypes)c.Int(ParameterCode.MapMapType);
            var mode = (MapModes)c.Int(ParameterCode.MapMode);
            var tier = (LegendaryLibrary.Models.General.MapData.MapProgress.ContinentRewardTier)c.Int(ParameterCode.RewardContinentTier);
            Dictionary<MapModes, Dictionary<LegendaryLibrary.Models.General.MapData.MapProgress.ContinentRewardTier, LegendaryLibrary.Models.General.MapData.MapProgress.InGameRewardStatus>> modes;
            LegendaryLibrary.Models.General.MapData.MapProgress.InGameRewardStatus chest = null;
            if (!MapProgressOf(c.User).ContinentRewards.TryGetValue(continent, out modes) || !modes.ContainsKey(mode) || !modes[mode].TryGetValue(tier, out chest))
            {
                c.Refuse(ErrorCode.OperationInvalid);
                return;
            }
            var first = (int)mode * 25 - 25 + 5 * ((int)continent - 1) + 1;
            var tasks = 0;
            for (var stage = first; stage <= first + 4; stage++)
            {
                List<byte> done;
                if (!c.Data.CompletedStageTaskIndexes.TryGetValue(stage, out done)) continue;
                tasks += done.Count;
            }
            if (chest.IsClaimed)
            {
                c.Refuse(ErrorCode.InGameRewardAlreadyClaimed);
                return;
            }
            if (tasks < ((int)tier + 1) * 5)
            {
                c.Refuse(ErrorCode.MapItemRewardNA);
                return;
            }
            var content = chest.RewardContent;
            var data = c.Data;
            switch (content.RewardType)
            {
                case GiftTypes.Energy:
                    data.Energy += content.Amount;
                    c.Set(ParameterCode.CurrentEnergy, data.Energy);
                    c.Set(ParameterCode.LastEnergyCalculationTime, data.LastEnergyCalculationTime.Ticks);
                    c.Set(ParameterCode.ServerTime, DateTime.UtcNow.Ticks);
                    break;
                case GiftTypes.Crystal:
                    data.Crystal += content.Amount;
                    c.Set(ParameterCode.CurrentPrCrystal, data.Crystal);
                    break;
                case GiftTypes.Gold:
                    data.Gold += content.Amount;
                    c.Set(ParameterCode.CurrentGold, data.Gold);
                    break;
                case GiftTypes.Item:
                    Item item;
                    Hero hero;
                    if (Data.Items == null || !Data.Items.TryGetValue(content.ItemId, out item) || !c.User.Heroes.TryGetValue((int)item.CharacterType, out hero))
                    {
                        c.Refuse(ErrorCode.ItemDataNotAvailable);
                        return;
                    }
                    var freeSlots = EmptySlots(data, hero);
                    if (freeSlots.Count == 0)
                    {
                        c.Refuse(ErrorCode.InventoryFullLackHeroSlot);
                        return;
                    }
                    hero.Inventory.Add(freeSlots.Dequeue(), new UserItem { ItemId = item.ItemId, Level = 0 });
                    c.Set(ParameterCode.CharacterEarnedItemId, item.ItemId);
                    break;
                case GiftTypes.Material:
                    AddGems(data.UpgradeGemSlot, (UpgradeGemTypes)(content.Amount / 100), content.Amount % 100);
                    c.Set(ParameterCode.UpgradeGemType, (byte)(content.Amount / 100));
                    c.Set(ParameterCode.UpgradeGemTypeAmount, content.Amount % 100);
                    break;
            }
            chest.IsClaimed = true;
            c.Set(ParameterCode.Result, (byte)content.RewardType);
        }

        /// <summary>
        /// A won stage gives each surviving hero the stage's BaseExperienceReward and one item, at
        /// random, of a party hero and of a type the stage drops (held waiting when its hero has no
        /// free slot); the reported score and completed tasks are kept, and the progress moves on
        /// as the client moves it. The gold is the stage's maximum (MapMaximumGoldRewardForStage times
        /// GlobalGoldRewardCoeff) in the share that the score makes of the map's maximum; the client
        /// shows the new total less the old. Coins have no rule in the game's data, so none are given.
        /// </summary>
        private void EndStage(Call c)
        {
            var user = c.User;
            var successful = (bool)c.Get(ParameterCode.IsSuccessful);
            c.Set(LocalParameterCode.HasMapProgressChanged, successful);
            if (!successful) return;
            Stage stage;
            var stageKey = (int)user.PlayingMapMode * 25 - 25 + user.PlayingMapId;
            if (Data.Settings == null || Data.Items == null || Data.Stages == null || !Data.Stages.TryGetValue(stageKey, out stage))
            {
                c.Refuse(ErrorCode.MisconfiguredGameConstant);
                return;
            }
            var candidates = DropCandidates(user, stage);
            if (candidates.Count == 0)
            {
                c.Refuse(ErrorCode.ItemDataNotAvailable);
                return;
            }
            var reward = candidates[_random.Next(candidates.Count)];
            var rewardHero = user.Heroes[(int)reward.CharacterType];
            var freeSlots = EmptySlots(user.Data, rewardHero);
            if (freeSlots.Count == 0) user.WaitingItemId = reward.ItemId;
            else rewardHero.Inventory.Add(freeSlots.Dequeue(), new UserItem { ItemId = reward.ItemId, Level = 0 });

            var heroScores = new Dictionary<int, int>();
            var survived = (int[])c.Get(ParameterCode.SurvivedHeroes) ?? new int[0];
            foreach (var heroId in survived)
            {
                Hero hero;
                if (!user.Heroes.TryGetValue(heroId, out hero)) continue;
                heroScores[heroId] = stage.BaseExperienceReward;
                AddExperience(user, hero, stage.BaseExperienceReward);
            }

            var data = user.Data;
            // The client sends no score of its own (0): the server's is the share of the map's
            // maximum that the party's survivors make, the rule the client's offline mode keeps too.
            var score = Data.Settings.GameServerConstants.MapMaximumAchievableScore * survived.Length / Math.Max(1, user.Heroes.Values.Count(hero => hero.IsOnParty));
            KeepScore(data, user.PlayingMapId, user.PlayingMapMode, score);
            var constants = Data.Settings.GameServerConstants;
            data.Gold += (int)(constants.MapMaximumGoldRewardForStage * constants.GlobalGoldRewardCoeff * score / Math.Max(1, constants.MapMaximumAchievableScore));
            var tasks = c.Get(ParameterCode.CompletedTaskIndexes) as byte[];
            if (tasks != null)
            {
                List<byte> done;
                if (!data.CompletedStageTaskIndexes.TryGetValue(stageKey, out done)) data.CompletedStageTaskIndexes[stageKey] = done = new List<byte>();
                done.AddRange(tasks.Where(t => !done.Contains(t)));
            }
            MoveProgress(data, user.PlayingMapId, user.PlayingMapMode);

            c.Set(LocalParameterCode.CoinEarned, 0);
            c.Set(LocalParameterCode.CalculatedScore, score);
            c.Set(LocalParameterCode.Gold, data.Gold);
            c.Set(LocalParameterCode.ShopItemId, reward.ItemId);
            c.Set(LocalParameterCode.HeroScores, heroScores);
        }

        private void StartEternalFight(Call c)
        {
            c.User.PlayingMapId = c.Int(ParameterCode.DataTypeMapId);
            c.User.PlayingMapMode = (MapModes)c.Int(ParameterCode.MapMode);
            if (!SpendEnergy(c)) return;
            var constants = Data.Settings.GameServerConstants;
            c.Set(LocalParameterCode.MapId, c.User.PlayingMapId);
            c.Set(LocalParameterCode.MapMode, (byte)c.User.PlayingMapMode);
            c.Set(LocalParameterCode.TotalThreatValue, constants.ThreatInitialValue);
            c.Set(LocalParameterCode.ThreatValueIncrementFactor, constants.ThreatIncrementFactor);
        }

        /// <summary>
        /// The reported threat value is the score, kept with the waves reached for the mode played.
        /// </summary>
        private void FinishEternalFight(Call c)
        {
            var data = c.Data;
            var mode = c.User.PlayingMapMode;
            var score = c.Int(ParameterCode.TotalThreatValue);
            var waves = c.Int(ParameterCode.CompletedWaves);
            int best;
            if (!data.EternalFightScores.TryGetValue(mode, out best) || score > best) data.EternalFightScores[mode] = score;
            if (!data.MaxAchievedEternalFightWaves.TryGetValue(mode, out best) || waves > best) data.MaxAchievedEternalFightWaves[mode] = waves;
            c.Set(LocalParameterCode.CoinEarned, 0);
            c.Set(LocalParameterCode.CalculatedScore, score);
            c.Set(LocalParameterCode.SpecialRewardBox, RewardBox(c.User, PlayModes.Survival));
            c.Set(LocalParameterCode.HeroScores, new Dictionary<int, int>());
        }

        private static Dictionary<int, Hero> Party(ServerUser user)
        {
            return user.Heroes.Values.Where(h => h.IsOnParty).ToDictionary(h => h.CharacterId);
        }

        /// <summary>
        /// Another kept user with a party, at random, for a battle against the computer playing
        /// that user's heroes.
        /// </summary>
        private ServerUser Opponent(ServerUser user)
        {
            var others = _users.ById.Values.Where(u => u != user && u.Heroes.Values.Any(h => h.IsOnParty)).ToList();
            return others.Count == 0 ? null : others[_random.Next(others.Count)];
        }

        private void StartAiBattle(Call c, ServerUser opponent)
        {
            if (opponent == null)
            {
                c.Refuse(ErrorCode.BattleNoMatchFound);
                return;
            }
            if ((OperationCode)c.Request.OperationCode == OperationCode.PvPAiStartBattleRequest && !SpendEnergy(c)) return;
            c.User.Opponent = opponent;
            c.Set(LocalParameterCode.AiDifficulty, 1f);
            c.Set(LocalParameterCode.UserName, opponent.Data.Name);
            c.Set(LocalParameterCode.AchievementPoints, opponent.Data.AchievementPoints);
            c.Set(LocalParameterCode.UserData, opponent.Data.PvpData.Serialize());
            c.Set(LocalParameterCode.UserId, opponent.Id);
            c.Set(LocalParameterCode.OpponentUserPlatformId, opponent.Data.PlatformUserID);
            c.Set(LocalParameterCode.Characters, Hero.SerializeDictionary(Party(opponent)));
        }

        private static void CountBattle(UserData data, bool won)
        {
            var pvp = data.PvpData;
            if (won)
            {
                pvp.WinCount++;
                pvp.ConsecutiveWinCount++;
                pvp.ConsecutiveLossCount = 0;
                pvp.LongestWinStreak = Math.Max(pvp.LongestWinStreak, pvp.ConsecutiveWinCount);
            }
            else
            {
                pvp.LossCount++;
                pvp.ConsecutiveLossCount++;
                pvp.ConsecutiveWinCount = 0;
            }
            pvp.LastPvpDate = DateTime.UtcNow;
        }

        /// <summary>
        /// After a duel against another player's team, that player finds it in their activity feed
        /// (a DuelActivity naming the attacker, Defeat when the attacker won).
        /// </summary>
        private void FinishAiBattle(Call c)
        {
            var won = (bool)c.Get(ParameterCode.IsSuccessful);
            CountBattle(c.Data, won);
            if ((OperationCode)c.Request.OperationCode == OperationCode.FinishOfflineDuelBattleRequest && c.User.Opponent != null)
                c.User.Opponent.Activities.Add(new LegendaryLibrary.Models.General.Activity.DuelActivity
                {
                    ActivityID = Guid.NewGuid().ToString("N"),
                    ActivityDate = DateTime.UtcNow,
                    UserID = c.User.Id,
                    UserName = c.Data.Name,
                    PlatformUserID = c.Data.PlatformUserID,
                    Rank = c.Data.PvpData.Rank,
                    League = c.Data.PvpData.League,
                    DuelActivityResultType = won ? LegendaryLibrary.Models.General.Activity.DuelActivityResultTypes.Defeat : LegendaryLibrary.Models.General.Activity.DuelActivityResultTypes.Victory
                });
            c.User.Opponent = null;
            c.Set(LocalParameterCode.HasMapProgressChanged, won);
            c.Set(LocalParameterCode.UserData, c.Data.PvpData.Serialize());
            c.Set(LocalParameterCode.CoinEarned, 0);
            c.Set(LocalParameterCode.StageExperienceEarned, 0);
            c.Set(LocalParameterCode.SpecialRewardBox, RewardBox(c.User, PlayModes.PvP));
        }
    }
}
