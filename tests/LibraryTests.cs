/*
 * Tests of the library's binary format: each test writes values with a ByteStream or a type's
 * Serialize, reads them back through a constructor or Deserialize method that takes a ByteStream,
 * and checks every field it set. They cover the stream's growth and size limit, a whole UserData
 * round trip, polymorphic dictionaries and lists that must come back as their own subclasses, a
 * Stat read under two layouts chosen by a leading version number, and counts or reads that run
 * past the stream's end.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using LegendaryLibrary;
using LegendaryLibrary.Models.Documents.User;
using LegendaryLibrary.Models.General;
using LegendaryLibrary.Models.General.AchievementsData;
using LegendaryLibrary.Models.General.Activity;
using LegendaryLibrary.Models.General.MapData;
using LegendaryLibrary.Models.General.ProfileData;
using Xunit;

public class LibraryTests
{
    [Fact]
    public void ByteStreamGrowsByDoublingUpToItsMaximum()
    {
        var bs = new ByteStream();
        // Each Int32 takes 4 bytes, so the last value, 2999, starts at 4 * 2999 = 11996; reading
        // it back after the jump shows no bytes were lost or moved when the buffer grew.
        for (int i = 0; i < 3000; i++) bs.AddInt32(i);   // 12000 bytes, past the first 8192
        var back = new ByteStream(bs.ToArray());
        Assert.Equal(12000, back.Length);
        back.JumpBytes(4 * 2999);
        Assert.Equal(2999, back.GetInt32());

        var full = new ByteStream();
        // The stream is filled to exactly its maximum, which is still allowed; one more byte must
        // then throw. Assert.Throws matches the exact type, so a subclass of Exception would fail
        // the test.
        full.AddBytes(new byte[ByteStream.MaximumAllowedBufferSize]);
        Assert.Equal(ByteStream.MaximumAllowedBufferSize, full.Length);
        Assert.Throws<Exception>(() => full.AddBytes(new byte[1]));
    }

    [Fact]
    public void UserDataReadsBackWholeWithItsListsAndDictionaries()
    {
        // No constructor runs on this object, so the collections filled below are created here
        // first.
        var user = (UserData)RuntimeHelpers.GetUninitializedObject(typeof(UserData));   // a blank user, its lists empty
        user.StageScores = new Dictionary<int, Dictionary<MapModes, int>>();
        user.Inventory = new Dictionary<int, UserItem>();
        user.AchievementProgress = new Dictionary<string, int>();
        user.EternalFightScores = new Dictionary<MapModes, int>();
        user.BlockList = new List<string>();
        user.GameOptions = new Dictionary<UserGameOptions, bool>();
        user.UserId = "u1";
        user.Name = "Ayla";
        user.PvpData = new UserPvPData { League = Leagues.Gold, Rank = 7, WinCount = 12 };
        user.Gold = 1500;
        user.PlatformUserID = "fb1";
        user.UserStore = new List<int> { 4, 8 };
        user.StageScores[3] = new Dictionary<MapModes, int> { { MapModes.Normal, 90 }, { MapModes.Heroic, 40 } };
        user.Inventory[1] = new UserItem { ItemId = 22, Level = 3 };
        user.AchievementProgress["kill10"] = 6;
        user.EternalFightScores[MapModes.Legendary] = 777;
        user.BlockList.Add("u9");
        user.GameOptions[UserGameOptions.AvatarPanel] = true;
        user.InfiniteEnergySlot = new InfiniteEnergySlot { IsInfiniteEnergyActive = true };

        // Serialize and the ByteStream constructor of UserData must agree field by field, so a
        // field added to one and not the other shifts every field after it.
        var back = new UserData(new ByteStream(user.Serialize()));

        Assert.Equal("u1", back.UserId);
        Assert.Equal("Ayla", back.Name);
        Assert.Equal(Leagues.Gold, back.PvpData.League);
        Assert.Equal(7, back.PvpData.Rank);
        Assert.Equal(12, back.PvpData.WinCount);
        Assert.Equal(1500, back.Gold);
        Assert.Equal(new List<int> { 4, 8 }, back.UserStore);
        Assert.Equal(90, back.StageScores[3][MapModes.Normal]);
        Assert.Equal(40, back.StageScores[3][MapModes.Heroic]);
        Assert.Equal(22, back.Inventory[1].ItemId);
        Assert.Equal(3, back.Inventory[1].Level);
        Assert.Equal(6, back.AchievementProgress["kill10"]);
        Assert.Equal(777, back.EternalFightScores[MapModes.Legendary]);
        Assert.Equal(new List<string> { "u9" }, back.BlockList);
        Assert.True(back.GameOptions[UserGameOptions.AvatarPanel]);
        Assert.True(back.InfiniteEnergySlot.IsInfiniteEnergyActive);   // the last field: nothing slipped
    }

    [Fact]
    public void TheTypeByteChoosesTheClassThatReadsTheRest()
    {
        var info = new OpenGraphObjectInfo { FacebookActionType = FacebookActionTypes.Kill };
        var achievements = new Dictionary<string, BaseAchievement>
        {
            { "a", new KillAchievement { AchievementID = "a", AchievementName = "", AchievementDesc = "", AchievementType = AchievementType.Kill, OpenGraphObjectInfo = info, IsBoss = EnemyKillType.Boss } },
            { "b", new SurvivalAchievement { AchievementID = "b", AchievementName = "", AchievementDesc = "", AchievementType = AchievementType.Survival, OpenGraphObjectInfo = info, WaveNumber = 9, KillAmount = 30 } }
        };
        // The dictionary mixes two subclasses; each must come back as its own type with the field
        // only that subclass has, IsBoss or KillAmount.
        var readAchievements = BaseAchievement.DeserializeDictionary(new ByteStream(BaseAchievement.SerializeDictionary(achievements)));
        Assert.Equal(EnemyKillType.Boss, Assert.IsType<KillAchievement>(readAchievements["a"]).IsBoss);
        Assert.Equal(30, Assert.IsType<SurvivalAchievement>(readAchievements["b"]).KillAmount);

        var feed = new List<ActivityFeedItem>
        {
            new GuildMemberActivity { ActivityID = "x", GuildID = "g", ProfileSummary = new ProfileSummary { UserID = "u2", UserName = "Bo", PlatformUserID = "p" }, ActivityResult = GuildMemberActivityResultTypes.Accepted },
            new DuelActivity { ActivityID = "y", UserID = "u3", UserName = "Cy", DuelActivityResultType = DuelActivityResultTypes.Victory }
        };
        // The same check for a list, where order is kept too: index 0 is the guild activity and
        // index 1 the duel.
        var readFeed = ActivityFeedItem.DeserializeList(new ByteStream(ActivityFeedItem.SerializeList(feed)));
        var member = Assert.IsType<GuildMemberActivity>(readFeed[0]);
        Assert.Equal("u2", member.ProfileSummary.UserID);
        Assert.Equal(GuildMemberActivityResultTypes.Accepted, member.ActivityResult);
        Assert.Equal(DuelActivityResultTypes.Victory, Assert.IsType<DuelActivity>(readFeed[1]).DuelActivityResultType);
    }

    [Fact]
    public void AVersionZeroStatCarriesEightFloatsAndVersionOneThirteen()
    {
        var stat = new Stat { HitPoints = 100, MovementSpeed = 3, CriticalChance = 0.25f, RangedResist = 0.5f };
        var bs = new ByteStream();
        // With the second constructor argument true, this leading Int32 is read as the stream's
        // version, as the FileVersion check below shows for 0.
        bs.AddInt32(1);
        bs.AddBytes(stat.Serialize());
        // The trailing 42 is a marker: reading it right after the Stat proves the Stat read
        // consumed exactly its own bytes.
        bs.AddInt32(42);
        var v1 = new ByteStream(bs.ToArray(), true);
        var read = new Stat(v1);
        Assert.Equal(0.5f, read.RangedResist);
        Assert.Equal(42, v1.GetInt32());

        bs = new ByteStream();
        bs.AddInt32(0);
        // The version 0 layout holds eight floats, 1 to 8. MovementSpeed reads 8, so it comes from
        // the eighth, and CriticalChance, which this layout lacks, stays 0.
        for (int i = 0; i < 8; i++) bs.AddFloat(i + 1);
        bs.AddInt32(42);
        var v0 = new ByteStream(bs.ToArray(), true);
        read = new Stat(v0);
        Assert.Equal(0, v0.FileVersion);
        Assert.Equal(8, read.MovementSpeed);
        Assert.Equal(0, read.CriticalChance);
        Assert.Equal(42, v0.GetInt32());
    }

    [Fact]
    public void AnArrayCountLargerThanTheStreamIsRefused()
    {
        var bs = new ByteStream();
        // The count claims a million Int32 values while only one follows, so the array read must
        // throw IndexOutOfRangeException.
        bs.AddInt32(1000000);
        bs.AddInt32(5);
        Assert.Throws<IndexOutOfRangeException>(() => new ByteStream(bs.ToArray()).GetInt32Array());
        // Three bytes are one short of an Int32, so this read throws the same exception.
        Assert.Throws<IndexOutOfRangeException>(() => new ByteStream(new byte[3]).GetInt32());
    }
}
