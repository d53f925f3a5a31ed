// Stand-in for the game's game server: inventory, armory, item upgrade, exchange and wheel operations, priced from the game's data files.
using System;
using System.Collections.Generic;
using System.Linq;
using LegendaryLibrary;
using LegendaryLibrary.Models.Documents.User;
using LegendaryLibrary.Models.General;
using LegendaryLibrary.Models.General.ItemData;
using LegendaryLibrary.Models.General.SocialData;
using LegendaryLibrary.Photon.Operations;

namespace LegendaryServer
{
    public sealed partial class GameServer
    {
        private Item ItemOf(Call c, int itemId)
        {
            Item item;
            if (Data.Items != null && Data.Items.TryGetValue(itemId, out item)) return item;
            c.Refuse(Data.Items == null ? ErrorCode.MisconfiguredGameConstant : ErrorCode.ItemDataNotAvailable);
            return null;
        }

        /// <summary>
        /// Moves as the client does: bag to bag and bag to gear swap with what is there; gear to
        /// bag swaps only with an item of the same type, and otherwise leaves both in place.
        /// </summary>
        private void MoveInventoryItem(Call c)
        {
            var hero = c.Hero(ParameterCode.DataTypeHeroCharacterId);
            if (hero == null) return;
            var sourcePlace = (ItemPlace)c.Int(ParameterCode.SourcePlace);
            var source = c.Int(ParameterCode.SourcePosition);
            var destinationPlace = (ItemPlace)c.Int(ParameterCode.DestinationPlace);
            var destination = c.Int(ParameterCode.DestinationPosition);
            c.Set(LocalParameterCode.SourcePlace, (byte)sourcePlace);
            c.Set(LocalParameterCode.SourceItemSlotID, source);
            c.Set(LocalParameterCode.DestinationPlace, (byte)destinationPlace);
            c.Set(LocalParameterCode.DestinationItemSlotID, destination);
            c.Set(LocalParameterCode.CharacterId, hero.CharacterId);
            if (sourcePlace == ItemPlace.Market) return;
            if (destinationPlace == ItemPlace.InventoryBag && destination >= c.Data.MaximumInventorySlotSize)
            {
                c.Refuse(ErrorCode.ItemInvalidDestinationSlot);
                return;
            }
            UserItem moved, there;
            if (sourcePlace == ItemPlace.InventoryBag ? !hero.Inventory.TryGetValue(source, out moved) : !hero.Gear.TryGetValue((ItemTypes)(byte)source, out moved))
            {
                c.Refuse(ErrorCode.ItemInvalidSourceSlot);
                return;
            }
            if (sourcePlace == ItemPlace.InventoryBag && destinationPlace == ItemPlace.InventoryBag)
            {
                if (hero.Inventory.TryGetValue(destination, out there)) hero.Inventory[source] = there;
                else hero.Inventory.Remove(source);
                hero.Inventory[destination] = moved;
            }
            else if (sourcePlace == ItemPlace.InventoryBag)
            {
                if (hero.Gear.TryGetValue((ItemTypes)(byte)destination, out there)) hero.Inventory[source] = there;
                else hero.Inventory.Remove(source);
                hero.Gear[(ItemTypes)(byte)destination] = moved;
            }
            else if (destinationPlace == ItemPlace.InventoryBag)
            {
                Item thereItem;
                if (!hero.Inventory.TryGetValue(destination, out there))
                {
                    hero.Gear.Remove((ItemTypes)(byte)source);
                    hero.Inventory[destination] = moved;
                }
                else if (Data.Items != null && Data.Items.TryGetValue(there.ItemId, out thereItem) && thereItem.ItemType == (ItemTypes)(byte)source)
                {
                    hero.Gear[(ItemTypes)(byte)source] = there;
                    hero.Inventory[destination] = moved;
                }
            }
        }

        /// <summary>
        /// One step of VaultInventoryUpgradeStepSize slots, priced (slots / 3 - 1) times the
        /// multiplier of the chosen currency, as the client prices it.
        /// </summary>
        private void ExpandInventory(Call c)
        {
            var paymentType = (PaymentTypes)c.Int(ParameterCode.PaymentType);
            c.Set(LocalParameterCode.PaymentType, (byte)paymentType);
            var constants = Constants(c);
            if (constants == null) return;
            if (c.Data.MaximumInventorySlotSize >= constants.MaxNbOfInventorySlots)
            {
                c.Refuse(ErrorCode.InventorySlotsMaxedOut);
                return;
            }
            var steps = c.Data.MaximumInventorySlotSize / 3 - 1;
            if (paymentType == PaymentTypes.Crystal ? !c.Pay(0, steps * constants.VaultExpandInventoryPriceCrystalMultiplier) : !c.Pay(steps * constants.VaultExpandInventoryPriceGoldMultiplier, 0))
                return;
            c.Data.MaximumInventorySlotSize += constants.VaultInventoryUpgradeStepSize;
            c.Set(LocalParameterCode.SlotSize, c.Data.MaximumInventorySlotSize);
            c.SetCurrency();
        }

        /// <summary>
        /// Spends one gem of the chosen type; the item gains a level with that gem's chance
        /// (VaultItemUpgradeGemChances), else ItemUpgradeFailed comes back with the item as it is.
        /// </summary>
        private void UpgradeItem(Call c)
        {
            var hero = c.Hero(ParameterCode.DataTypeHeroCharacterId);
            var constants = hero == null ? null : Constants(c);
            if (constants == null) return;
            var position = c.Int(ParameterCode.SourcePosition);
            UserItem item;
            if ((ItemPlace)c.Int(ParameterCode.SourcePlace) == ItemPlace.InventoryBag ? !hero.Inventory.TryGetValue(position, out item) : !hero.Gear.TryGetValue((ItemTypes)(byte)position, out item))
            {
                c.Refuse(ErrorCode.ItemInvalidSourceSlot);
                return;
            }
            var gemType = (UpgradeGemTypes)c.Int(ParameterCode.UpgradeGemType);
            var gems = c.Data.UpgradeGemSlot.UpgradeGemInventory;
            int count;
            if (!gems.TryGetValue(gemType, out count) || count <= 0)
            {
                c.Refuse(ErrorCode.ItemUpgradeGemInsufficient);
                return;
            }
            gems[gemType] = count - 1;
            if (_random.NextDouble() < constants.VaultItemUpgradeGemChances[(int)gemType]) item.Level++;
            else c.Refuse(ErrorCode.ItemUpgradeFailed);
            c.Set(LocalParameterCode.UpgradeResult, item.Serialize());
        }

        /// <summary>
        /// The reward item a stage left waiting (no free slot) goes to the chosen slot of its hero.
        /// </summary>
        private void FetchWaitingItem(Call c)
        {
            var item = c.User.WaitingItemId == -1 ? null : ItemOf(c, c.User.WaitingItemId);
            if (item == null)
            {
                if (!c.Failed) c.Refuse(ErrorCode.ItemDataNotAvailable);
                return;
            }
            Hero hero;
            if (!c.User.Heroes.TryGetValue((int)item.CharacterType, out hero))
            {
                c.Refuse(ErrorCode.HeroWrongHeroId);
                return;
            }
            var slot = c.Int(ParameterCode.DestinationPosition);
            hero.Inventory[slot] = new UserItem { ItemId = item.ItemId, Level = 0 };
            c.User.WaitingItemId = -1;
            c.Set(LocalParameterCode.TargetSlot, slot);
            c.Set(LocalParameterCode.ShopItemId, item.ItemId);
        }

        private void BuyItem(Call c)
        {
            var itemId = c.Int(ParameterCode.ShopItemSlot);
            if (!c.Data.UserStore.Contains(itemId))
            {
                c.Refuse(ErrorCode.ItemNotAvailableInUserOfferings);
                return;
            }
            var item = ItemOf(c, itemId);
            Hero hero = null;
            if (item != null && !c.User.Heroes.TryGetValue((int)item.CharacterType, out hero)) c.Refuse(ErrorCode.HeroWrongHeroId);
            if (hero == null) return;
            var freeSlots = EmptySlots(c.Data, hero);
            if (freeSlots.Count == 0)
            {
                c.Refuse(ErrorCode.HeroInventoryFull);
                return;
            }
            if ((PaymentTypes)c.Int(ParameterCode.PaymentType) == PaymentTypes.Crystal ? !c.Pay(0, item.Price.Credit) : !c.Pay(item.Price.Gold, 0))
                return;
            var slot = freeSlots.Dequeue();
            hero.Inventory.Add(slot, new UserItem { ItemId = itemId, Level = 0 });
            c.Data.UserStore.Remove(itemId);
            c.Set(LocalParameterCode.ShopItemId, itemId);
            c.Set(LocalParameterCode.TargetSlot, slot);
            c.SetCurrency();
        }

        /// <summary>
        /// Pays the item's gold price cut by SellToBuyPriceCutRatio, rounded down as the client shows it.
        /// </summary>
        private void SellItem(Call c)
        {
            var hero = c.Hero(ParameterCode.DataTypeHeroCharacterId);
            var constants = hero == null ? null : Constants(c);
            if (constants == null) return;
            var slot = c.Int(ParameterCode.SourcePosition);
            UserItem sold;
            if (!hero.Inventory.TryGetValue(slot, out sold))
            {
                c.Refuse(ErrorCode.ItemInvalidSourceSlot);
                return;
            }
            var item = ItemOf(c, sold.ItemId);
            if (item == null) return;
            hero.Inventory.Remove(slot);
            c.Data.Gold += (int)Math.Floor(item.Price.Gold * constants.SellToBuyPriceCutRatio);
            c.Set(LocalParameterCode.CharacterId, hero.CharacterId);
            c.Set(LocalParameterCode.Gold, c.Data.Gold);
            c.Set(LocalParameterCode.InventoryId, slot);
        }

        /// <summary>
        /// Free once the UserRenewShopItemsCoolDown hours have passed (which restarts the wait),
        /// otherwise UserRenewShopCostMultiplier crystals, as the client counts it. The new offer
        /// is MaxNbOfArmoryShopSlots items, at random, for each hero the user has and each item
        /// class: the armory's slots show one hero's items of one class at a time.
        /// </summary>
        private void RenewArmory(Call c)
        {
            var constants = Constants(c);
            if (constants == null || Data.Items == null)
            {
                c.Refuse(ErrorCode.MisconfiguredGameConstant);
                return;
            }
            var now = DateTime.UtcNow;
            if ((now - c.Data.LastShopRenewalTime).TotalHours < constants.UserRenewShopItemsCoolDown)
            {
                if (!c.Pay(0, constants.UserRenewShopCostMultiplier)) return;
                if (c.Data.RenewShopCount == 0) c.Data.RenewShopCount++;
            }
            else
            {
                c.Data.RenewShopCount = 0;
                c.Data.LastShopRenewalTime = now;
            }
            c.Data.UserStore = Data.Items.Values.Where(i => c.User.Heroes.ContainsKey((int)i.CharacterType))
                .GroupBy(i => new { i.CharacterType, i.ItemClass })
                .SelectMany(shown => shown.OrderBy(i => _random.Next()).Take(constants.MaxNbOfArmoryShopSlots)).Select(i => i.ItemId).ToList();
            var store = new ByteStream();
            store.AddInt32(c.Data.UserStore.Count);
            foreach (var id in c.Data.UserStore) store.AddInt32(id);
            c.Set(LocalParameterCode.Crystal, c.Data.Crystal);
            c.Set(LocalParameterCode.UserStore, store.ToArray());
        }

        /// <summary>
        /// A gem is made in the single gem slot: it costs VaultItemUpgradeGemPrices gold and is
        /// ready after VaultPrepareItemUpgradeGemDurations minutes, or at once for
        /// CrystalsPerUpgradeMinute crystals per minute left.
        /// </summary>
        private void PrepareUpgradeGem(Call c)
        {
            var constants = Constants(c);
            if (constants == null) return;
            var slot = c.Data.UpgradeGemSlot;
            var gemType = (UpgradeGemTypes)c.Int(LocalParameterCode.UpgradeGemType);
            if (slot.UpgradeGemType != UpgradeGemTypes.Empty)
                c.Refuse(ErrorCode.ItemUpgradeGemUnfinished);
            else if (c.Pay(constants.VaultItemUpgradeGemPrices[(int)gemType], 0))
            {
                slot.UpgradeGemType = gemType;
                slot.CompleteAt = DateTime.UtcNow.AddMinutes(constants.VaultPrepareItemUpgradeGemDurations[(int)gemType]);
                c.Set(LocalParameterCode.Gold, c.Data.Gold);
            }
        }

        private void BoostUpgradeGem(Call c)
        {
            var constants = Constants(c);
            if (constants == null) return;
            var slot = c.Data.UpgradeGemSlot;
            var minutesLeft = Math.Max(0, (slot.CompleteAt - DateTime.UtcNow).TotalMinutes);
            if (slot.UpgradeGemType == UpgradeGemTypes.Empty)
                c.Refuse(ErrorCode.ItemUpgradeGemSlotEmpty);
            else if (c.Pay(0, (int)Math.Ceiling(minutesLeft * constants.CrystalsPerUpgradeMinute)))
            {
                slot.CompleteAt = DateTime.UtcNow;
                c.Set(LocalParameterCode.Crystal, c.Data.Crystal);
            }
        }

        private static void CancelUpgradeGem(Call c)
        {
            c.Data.UpgradeGemSlot.UpgradeGemType = UpgradeGemTypes.Empty;
            c.Set(LocalParameterCode.Gold, c.Data.Gold);
        }

        private static void ClaimPreparedGem(Call c)
        {
            var slot = c.Data.UpgradeGemSlot;
            if (slot.UpgradeGemType == UpgradeGemTypes.Empty)
                c.Refuse(ErrorCode.ItemUpgradeGemSlotEmpty);
            else if (slot.CompleteAt > DateTime.UtcNow)
                c.Refuse(ErrorCode.ItemUpgradeGemUnfinished);
            else
            {
                AddGems(slot, slot.UpgradeGemType, 1);
                slot.UpgradeGemType = UpgradeGemTypes.Empty;
            }
        }

        private void ExchangeForGold(Call c)
        {
            var constants = Constants(c);
            var crystals = c.Int(ParameterCode.CrystalAmount);
            if (constants == null || !c.Pay(0, crystals)) return;
            c.Data.Gold += crystals * constants.CrystalToGoldExchangeRate;
            c.SetCurrency();
        }

        private void ExchangeForEnergy(Call c)
        {
            var constants = Constants(c);
            var energy = c.Int(ParameterCode.EnergyAmount);
            if (constants == null || !c.Pay(0, (int)Math.Ceiling(energy * constants.CrystalsPerEnergy))) return;
            c.Data.Energy += energy;
            c.SetEnergy();
            c.Set(LocalParameterCode.Crystal, c.Data.Crystal);
        }

        /// <summary>The energy that a wheel's energy prize fills up to, as the wheel's window caps it (WoFController.MaxEnergy).</summary>
        private const int WheelMaxEnergy = 100;

        /// <summary>The daily spin is given again a day after the last one, as the client's wheel counts it down (WoFController's timer).</summary>
        private static void RenewDailySpin(UserData data)
        {
            if (data.WoFDailySpin < 1 && DateTime.UtcNow - data.LastWoFDailySpinDate >= TimeSpan.FromDays(1))
                data.WoFDailySpin = 1;
        }

        /// <summary>
        /// Pays as the client does (the daily spin, then a free spin, then WoFSpinFee crystals),
        /// lands on one of the game's wheel prizes at random and gives it.
        /// </summary>
        private void Spin(Call c)
        {
            var constants = Constants(c);
            if (constants == null) return;
            if (Data.Settings.WoFPrizes.Count == 0)
            {
                c.Refuse(ErrorCode.MisconfiguredGameConstant);
                return;
            }
            var data = c.Data;
            RenewDailySpin(data);
            if (data.WoFDailySpin > 0)
            {
                data.WoFDailySpin--;
                data.LastWoFDailySpinDate = DateTime.UtcNow;
            }
            else if (data.WoFFreeSpins > 0)
                data.WoFFreeSpins--;
            else if (!c.Pay(0, constants.WoFSpinFee))
                return;
            var positions = Data.Settings.WoFPrizes.Keys.ToList();
            var position = positions[_random.Next(positions.Count)];
            var prize = Data.Settings.WoFPrizes[position];
            switch (prize.Type)
            {
                case WoFPrizeTypes.Spin: data.WoFFreeSpins += prize.Amount; break;
                case WoFPrizeTypes.Currency: data.Gold += prize.Amount; break;
                case WoFPrizeTypes.PremiumCurrency: data.Crystal += prize.Amount; break;
                case WoFPrizeTypes.Energy: if (data.Energy < WheelMaxEnergy) data.Energy = Math.Min(WheelMaxEnergy, data.Energy + prize.Amount); break;
                case WoFPrizeTypes.Gem: AddGems(data.UpgradeGemSlot, UpgradeGemTypes.Tier1, prize.Amount); break;
            }
            var result = new ByteStream();
            result.AddBytes(prize.Serialize());
            result.AddInt16((short)((position - data.WoFWheelPos + positions.Count) % positions.Count));
            result.AddByte((byte)position);
            data.WoFWheelPos = position;
            data.WoFTotalSpins++;
            c.Set(LocalParameterCode.WheelOfFortuneResult, result.ToArray());
            c.Set(LocalParameterCode.WoFGemType, (byte)UpgradeGemTypes.Tier1);
            c.Set(LocalParameterCode.WoFGemCount, (int)prize.Amount);
            c.SetEnergy();
        }

        /// <summary>
        /// Gives the next of the game's chest rewards once the wait the client counts down is
        /// over (YangChestTimeMultiplier minutes a chest already claimed, at most
        /// YangChestUpperTimeLimit), under the keys YangsChestController reads. Equipment for a
        /// hero the user lacks is refused with SellItemNotFound, on which the client offers to
        /// sell it.
        /// </summary>
        private void ClaimYangChestReward(Call c)
        {
            var constants = Constants(c);
            if (constants == null) return;
            var slot = c.Data.YangChestSlot;
            var index = c.Int(ParameterCode.Transaction);
            if (index != slot.LastClaimedChestIndex + 1 || index >= Data.Settings.YangsChestRewards.Count)
            {
                c.Refuse(ErrorCode.OperationInvalid);
                return;
            }
            if (DateTime.UtcNow - slot.ClaimedAt < TimeSpan.FromMinutes(Math.Min(constants.YangChestTimeMultiplier * index, constants.YangChestUpperTimeLimit)))
            {
                c.Refuse(ErrorCode.YangChestClaimTimeUnfinished);
                return;
            }
            var reward = Data.Settings.YangsChestRewards[index];
            var data = c.Data;
            switch (reward.RewardType)
            {
                case GiftTypes.Energy: data.Energy += reward.Amount; break;
                case GiftTypes.Crystal: data.Crystal += reward.Amount; break;
                case GiftTypes.Gold: data.Gold += reward.Amount; break;
                case GiftTypes.UpgradePiece: AddGems(data.UpgradeGemSlot, UpgradeGemTypes.Tier1, reward.Amount); break;
                case GiftTypes.Equipment:
                    var item = ItemOf(c, reward.ItemId);
                    if (item == null) return;
                    Hero hero;
                    if (!c.User.Heroes.TryGetValue((int)item.CharacterType, out hero))
                    {
                        c.Refuse(ErrorCode.SellItemNotFound);
                        return;
                    }
                    var freeSlots = EmptySlots(data, hero);
                    if (freeSlots.Count == 0)
                    {
                        c.Refuse(ErrorCode.InventoryFull);
                        return;
                    }
                    hero.Inventory.Add(freeSlots.Dequeue(), new UserItem { ItemId = item.ItemId, Level = 0 });
                    break;
            }
            ClaimYangChest(data);
            c.Set(ParameterCode.GiftType, (byte)reward.RewardType);
            c.Set(ParameterCode.UserEnergy, data.Energy);
            c.Set(ParameterCode.LastEnergyCalculationTime, data.LastEnergyCalculationTime.Ticks);
            c.Set(ParameterCode.ServerTimeStamp, DateTime.UtcNow.Ticks);
            c.Set(ParameterCode.UserCreditsCrystal, data.Crystal);
            c.Set(ParameterCode.UserCreditsGold, data.Gold);
            c.Set(ParameterCode.ItemID, reward.ItemId);
            c.Set(ParameterCode.UpgradeGemTypeAmount, reward.Amount);
            c.Set(ParameterCode.UpgradeGemType, (byte)UpgradeGemTypes.Tier1);
        }

        /// <summary>
        /// Sells the current chest's item for its gold price cut by SellToBuyPriceCutRatio, which
        /// counts as its claim.
        /// </summary>
        private void SellYangsChestItem(Call c)
        {
            var constants = Constants(c);
            if (constants == null) return;
            var index = c.Data.YangChestSlot.LastClaimedChestIndex + 1;
            var rewards = Data.Settings.YangsChestRewards;
            if (index >= rewards.Count || rewards[index].ItemId != c.Int(ParameterCode.ItemID))
            {
                c.Refuse(ErrorCode.OperationInvalid);
                return;
            }
            var item = ItemOf(c, rewards[index].ItemId);
            if (item == null) return;
            c.Data.Gold += (int)Math.Floor(item.Price.Gold * constants.SellToBuyPriceCutRatio);
            ClaimYangChest(c.Data);
            c.Set(ParameterCode.UserCreditsGold, c.Data.Gold);
        }

        private static void AddGems(UpgradeGemSlots slot, UpgradeGemTypes gemType, int amount)
        {
            int count;
            slot.UpgradeGemInventory.TryGetValue(gemType, out count);
            slot.UpgradeGemInventory[gemType] = count + amount;
        }

        private static void ClaimYangChest(UserData data)
        {
            data.YangChestSlot.LastClaimedChestIndex++;
            data.YangChestSlot.ClaimedAt = DateTime.UtcNow;
        }
    }
}
