/*
 * Builds lookup tables that link in-game social requests and achievement events to Facebook Open
 * Graph action and object types, and can write the achievement dictionary to a versioned binary
 * file. InitializeAchievements assigns two new dictionaries to the SocialControl object of the
 * shared LegendaryTeam singleton: one keyed by request type and one keyed by an integer id. Each
 * assignment replaces the whole dictionary, so a second call discards anything added to the
 * previous one. WriteAchievementsToByteFile serializes LegendaryTeam.Instance.Achievements and
 * writes it into Unity's persistent data folder after a four-byte version header. Neither method
 * keeps state of its own.
 */
using System;
using System.Collections.Generic;
using System.IO;
using LegendaryLibrary;
using LegendaryLibrary.Models.General;
using LegendaryLibrary.Models.General.AchievementsData;
using LegendaryLibrary.Models.General.CharacterData;
using static LegendaryLibrary.Models.General.CharacterData.Enemy;
using UnityEngine;

/// <summary>
/// A MonoBehaviour with no fields and no Unity message methods. Both of its methods are static, so
/// they run without an instance, and attaching this component to a GameObject adds no per-frame
/// behaviour. All the data it reads or writes lives on LegendaryTeam.Instance or on disk.
/// </summary>
public class AchievementExamples : MonoBehaviour
{
    /// <summary>
    /// Requires LegendaryTeam.Instance and its SocialControl to exist, because both are
    /// dereferenced to assign each table; a null at either point throws NullReferenceException.
    /// Names and descriptions are fetched through Loc.Get while this runs, and the values returned
    /// at that moment are what gets stored, so localization must be ready first. Both tables use
    /// collection initializers, which call Add, so repeating a key throws ArgumentException at run
    /// time rather than overwriting the earlier entry. Unlock entries set no CharacterLevel, and
    /// only the level-up entries do.
    /// </summary>
    public static void InitializeAchievements()
    {
        // Four request types. RequestEnergy and SendEnergy each get an Open Graph action,
        // REQUEST_ENERGY and SEND_ENERGY respectively, but both point at the same REQUEST_ENERGY
        // associated object. ClaimEnergy and InviteFriend set only RequestName and RequestDesc, so
        // their FacebookAction keeps its default value, and anything reading it for those two
        // types gets that default. The localization keys follow one pattern: "Request_" plus the
        // request type name for the name, and the same key with "Desc" appended for the
        // description, for example Request_ClaimEnergy and Request_ClaimEnergyDesc.
        LegendaryTeam.Instance.SocialControl.FacebookRequestOpenGraphs =
            new Dictionary<AchievementsData.FacebookRequestTypes, FacebookRequestOpenGraph>
            {
                {
                    AchievementsData.FacebookRequestTypes.RequestEnergy,
                    new FacebookRequestOpenGraph
                    {
                        RequestName = Loc.Get("Request_RequestEnergy"),
                        RequestDesc = Loc.Get("Request_RequestEnergyDesc"),
                        FacebookAction = new AchievementsData.OpenGraphObjectInfo
                        {
                            FacebookActionType = AchievementsData.FacebookActionTypes.REQUEST_ENERGY,
                            FacebookAssociatedObject = AchievementsData.FacebookAssociatedObjects.REQUEST_ENERGY
                        }
                    }
                },
                {
                    AchievementsData.FacebookRequestTypes.SendEnergy,
                    new FacebookRequestOpenGraph
                    {
                        RequestName = Loc.Get("Request_SendEnergy"),
                        RequestDesc = Loc.Get("Request_SendEnergyDesc"),
                        FacebookAction = new AchievementsData.OpenGraphObjectInfo
                        {
                            FacebookActionType = AchievementsData.FacebookActionTypes.SEND_ENERGY,
                            FacebookAssociatedObject = AchievementsData.FacebookAssociatedObjects.REQUEST_ENERGY
                        }
                    }
                },
                {
                    AchievementsData.FacebookRequestTypes.ClaimEnergy,
                    new FacebookRequestOpenGraph
                    {
                        RequestName = Loc.Get("Request_ClaimEnergy"),
                        RequestDesc = Loc.Get("Request_ClaimEnergyDesc")
                    }
                },
                {
                    AchievementsData.FacebookRequestTypes.InviteFriend,
                    new FacebookRequestOpenGraph
                    {
                        RequestName = Loc.Get("Request_InviteFriend"),
                        RequestDesc = Loc.Get("Request_InviteFriendDesc")
                    }
                }
            };

        // Keys run from 1 to 40 in blocks. Keys 1–8 unlock one type each, in the order Elf,
        // Pirate, Gladiator, Monk, Inquisitor, Witch, Barbarian, Dwarf. Keys 9–32 are LEVEL_UP
        // entries, three per type at levels 5, 15 and 20, in a different order: Elf, Inquisitor,
        // Gladiator, Monk, Witch, Barbarian, Dwarf, Pirate. So Monk at level 15 is 18 + 1 = 19.
        // Key 33 matches the RankUp sub-type and 34 is BATTLE_STAGE. Keys 35–39 are KILL_ENEMY for
        // Beast, Humanoid, Undead, Reptile and Plant. Key 40 pairs BATTLE_PLAYER with the
        // BATTLE_STAGE object. Properties an entry does not set keep their defaults.
        LegendaryTeam.Instance.SocialControl.FacebookActions = new Dictionary<int, AchievementsData.AchievementFacebookAction>
        {
            {
                1,
                new AchievementsData.AchievementFacebookAction
                {
                    CharacterType = CharacterData.CharacterTypes.Elf,
                    OpenGraphObjectInfo = new AchievementsData.OpenGraphObjectInfo
                    {
                        FacebookActionType = AchievementsData.FacebookActionTypes.UNLOCK_CHARACTER,
                        FacebookAssociatedObject = AchievementsData.FacebookAssociatedObjects.UNLOCK_CHARACTER
                    }
                }
            },
            {
                2,
                new AchievementsData.AchievementFacebookAction
                {
                    CharacterType = CharacterData.CharacterTypes.Pirate,
                    OpenGraphObjectInfo = new AchievementsData.OpenGraphObjectInfo
                    {
                        FacebookActionType = AchievementsData.FacebookActionTypes.UNLOCK_CHARACTER,
                        FacebookAssociatedObject = AchievementsData.FacebookAssociatedObjects.UNLOCK_CHARACTER
                    }
                }
            },
            {
                3,
                new AchievementsData.AchievementFacebookAction
                {
                    CharacterType = CharacterData.CharacterTypes.Gladiator,
                    OpenGraphObjectInfo = new AchievementsData.OpenGraphObjectInfo
                    {
                        FacebookActionType = AchievementsData.FacebookActionTypes.UNLOCK_CHARACTER,
                        FacebookAssociatedObject = AchievementsData.FacebookAssociatedObjects.UNLOCK_CHARACTER
                    }
                }
            },
            {
                4,
                new AchievementsData.AchievementFacebookAction
                {
                    CharacterType = CharacterData.CharacterTypes.Monk,
                    OpenGraphObjectInfo = new AchievementsData.OpenGraphObjectInfo
                    {
                        FacebookActionType = AchievementsData.FacebookActionTypes.UNLOCK_CHARACTER,
                        FacebookAssociatedObject = AchievementsData.FacebookAssociatedObjects.UNLOCK_CHARACTER
                    }
                }
            },
            {
                5,
                new AchievementsData.AchievementFacebookAction
                {
                    CharacterType = CharacterData.CharacterTypes.Inquisitor,
                    OpenGraphObjectInfo = new AchievementsData.OpenGraphObjectInfo
                    {
                        FacebookActionType = AchievementsData.FacebookActionTypes.UNLOCK_CHARACTER,
                        FacebookAssociatedObject = AchievementsData.FacebookAssociatedObjects.UNLOCK_CHARACTER
                    }
                }
            },
            {
                6,
                new AchievementsData.AchievementFacebookAction
                {
                    CharacterType = CharacterData.CharacterTypes.Witch,
                    OpenGraphObjectInfo = new AchievementsData.OpenGraphObjectInfo
                    {
                        FacebookActionType = AchievementsData.FacebookActionTypes.UNLOCK_CHARACTER,
                        FacebookAssociatedObject = AchievementsData.FacebookAssociatedObjects.UNLOCK_CHARACTER
                    }
                }
            },
            {
                7,
                new AchievementsData.AchievementFacebookAction
                {
                    CharacterType = CharacterData.CharacterTypes.Barbarian,
                    OpenGraphObjectInfo = new AchievementsData.OpenGraphObjectInfo
                    {
                        FacebookActionType = AchievementsData.FacebookActionTypes.UNLOCK_CHARACTER,
                        FacebookAssociatedObject = AchievementsData.FacebookAssociatedObjects.UNLOCK_CHARACTER
                    }
                }
            },
            {
                8,
                new AchievementsData.AchievementFacebookAction
                {
                    CharacterType = CharacterData.CharacterTypes.Dwarf,
                    OpenGraphObjectInfo = new AchievementsData.OpenGraphObjectInfo
                    {
                        FacebookActionType = AchievementsData.FacebookActionTypes.UNLOCK_CHARACTER,
                        FacebookAssociatedObject = AchievementsData.FacebookAssociatedObjects.UNLOCK_CHARACTER
                    }
                }
            },
            {
                9,
                new AchievementsData.AchievementFacebookAction
                {
                    CharacterType = CharacterData.CharacterTypes.Elf,
                    CharacterLevel = 5,
                    OpenGraphObjectInfo = new AchievementsData.OpenGraphObjectInfo
                    {
                        FacebookActionType = AchievementsData.FacebookActionTypes.LEVEL_UP,
                        FacebookAssociatedObject = AchievementsData.FacebookAssociatedObjects.LEVEL_UP
                    }
                }
            },
            {
                10,
                new AchievementsData.AchievementFacebookAction
                {
                    CharacterType = CharacterData.CharacterTypes.Elf,
                    CharacterLevel = 15,
                    OpenGraphObjectInfo = new AchievementsData.OpenGraphObjectInfo
                    {
                        FacebookActionType = AchievementsData.FacebookActionTypes.LEVEL_UP,
                        FacebookAssociatedObject = AchievementsData.FacebookAssociatedObjects.LEVEL_UP
                    }
                }
            },
            {
                11,
                new AchievementsData.AchievementFacebookAction
                {
                    CharacterType = CharacterData.CharacterTypes.Elf,
                    CharacterLevel = 20,
                    OpenGraphObjectInfo = new AchievementsData.OpenGraphObjectInfo
                    {
                        FacebookActionType = AchievementsData.FacebookActionTypes.LEVEL_UP,
                        FacebookAssociatedObject = AchievementsData.FacebookAssociatedObjects.LEVEL_UP
                    }
                }
            },
            {
                12,
                new AchievementsData.AchievementFacebookAction
                {
                    CharacterType = CharacterData.CharacterTypes.Inquisitor,
                    CharacterLevel = 5,
                    OpenGraphObjectInfo = new AchievementsData.OpenGraphObjectInfo
                    {
                        FacebookActionType = AchievementsData.FacebookActionTypes.LEVEL_UP,
                        FacebookAssociatedObject = AchievementsData.FacebookAssociatedObjects.LEVEL_UP
                    }
                }
            },
            {
                13,
                new AchievementsData.AchievementFacebookAction
                {
                    CharacterType = CharacterData.CharacterTypes.Inquisitor,
                    CharacterLevel = 15,
                    OpenGraphObjectInfo = new AchievementsData.OpenGraphObjectInfo
                    {
                        FacebookActionType = AchievementsData.FacebookActionTypes.LEVEL_UP,
                        FacebookAssociatedObject = AchievementsData.FacebookAssociatedObjects.LEVEL_UP
                    }
                }
            },
            {
                14,
                new AchievementsData.AchievementFacebookAction
                {
                    CharacterType = CharacterData.CharacterTypes.Inquisitor,
                    CharacterLevel = 20,
                    OpenGraphObjectInfo = new AchievementsData.OpenGraphObjectInfo
                    {
                        FacebookActionType = AchievementsData.FacebookActionTypes.LEVEL_UP,
                        FacebookAssociatedObject = AchievementsData.FacebookAssociatedObjects.LEVEL_UP
                    }
                }
            },
            {
                15,
                new AchievementsData.AchievementFacebookAction
                {
                    CharacterType = CharacterData.CharacterTypes.Gladiator,
                    CharacterLevel = 5,
                    OpenGraphObjectInfo = new AchievementsData.OpenGraphObjectInfo
                    {
                        FacebookActionType = AchievementsData.FacebookActionTypes.LEVEL_UP,
                        FacebookAssociatedObject = AchievementsData.FacebookAssociatedObjects.LEVEL_UP
                    }
                }
            },
            {
                16,
                new AchievementsData.AchievementFacebookAction
                {
                    CharacterType = CharacterData.CharacterTypes.Gladiator,
                    CharacterLevel = 15,
                    OpenGraphObjectInfo = new AchievementsData.OpenGraphObjectInfo
                    {
                        FacebookActionType = AchievementsData.FacebookActionTypes.LEVEL_UP,
                        FacebookAssociatedObject = AchievementsData.FacebookAssociatedObjects.LEVEL_UP
                    }
                }
            },
            {
                17,
                new AchievementsData.AchievementFacebookAction
                {
                    CharacterType = CharacterData.CharacterTypes.Gladiator,
                    CharacterLevel = 20,
                    OpenGraphObjectInfo = new AchievementsData.OpenGraphObjectInfo
                    {
                        FacebookActionType = AchievementsData.FacebookActionTypes.LEVEL_UP,
                        FacebookAssociatedObject = AchievementsData.FacebookAssociatedObjects.LEVEL_UP
                    }
                }
            },
            {
                18,
                new AchievementsData.AchievementFacebookAction
                {
                    CharacterType = CharacterData.CharacterTypes.Monk,
                    CharacterLevel = 5,
                    OpenGraphObjectInfo = new AchievementsData.OpenGraphObjectInfo
                    {
                        FacebookActionType = AchievementsData.FacebookActionTypes.LEVEL_UP,
                        FacebookAssociatedObject = AchievementsData.FacebookAssociatedObjects.LEVEL_UP
                    }
                }
            },
            {
                19,
                new AchievementsData.AchievementFacebookAction
                {
                    CharacterType = CharacterData.CharacterTypes.Monk,
                    CharacterLevel = 15,
                    OpenGraphObjectInfo = new AchievementsData.OpenGraphObjectInfo
                    {
                        FacebookActionType = AchievementsData.FacebookActionTypes.LEVEL_UP,
                        FacebookAssociatedObject = AchievementsData.FacebookAssociatedObjects.LEVEL_UP
                    }
                }
            },
            {
                20,
                new AchievementsData.AchievementFacebookAction
                {
                    CharacterType = CharacterData.CharacterTypes.Monk,
                    CharacterLevel = 20,
                    OpenGraphObjectInfo = new AchievementsData.OpenGraphObjectInfo
                    {
                        FacebookActionType = AchievementsData.FacebookActionTypes.LEVEL_UP,
                        FacebookAssociatedObject = AchievementsData.FacebookAssociatedObjects.LEVEL_UP
                    }
                }
            },
            {
                21,
                new AchievementsData.AchievementFacebookAction
                {
                    CharacterType = CharacterData.CharacterTypes.Witch,
                    CharacterLevel = 5,
                    OpenGraphObjectInfo = new AchievementsData.OpenGraphObjectInfo
                    {
                        FacebookActionType = AchievementsData.FacebookActionTypes.LEVEL_UP,
                        FacebookAssociatedObject = AchievementsData.FacebookAssociatedObjects.LEVEL_UP
                    }
                }
            },
            {
                22,
                new AchievementsData.AchievementFacebookAction
                {
                    CharacterType = CharacterData.CharacterTypes.Witch,
                    CharacterLevel = 15,
                    OpenGraphObjectInfo = new AchievementsData.OpenGraphObjectInfo
                    {
                        FacebookActionType = AchievementsData.FacebookActionTypes.LEVEL_UP,
                        FacebookAssociatedObject = AchievementsData.FacebookAssociatedObjects.LEVEL_UP
                    }
                }
            },
            {
                23,
                new AchievementsData.AchievementFacebookAction
                {
                    CharacterType = CharacterData.CharacterTypes.Witch,
                    CharacterLevel = 20,
                    OpenGraphObjectInfo = new AchievementsData.OpenGraphObjectInfo
                    {
                        FacebookActionType = AchievementsData.FacebookActionTypes.LEVEL_UP,
                        FacebookAssociatedObject = AchievementsData.FacebookAssociatedObjects.LEVEL_UP
                    }
                }
            },
            {
                24,
                new AchievementsData.AchievementFacebookAction
                {
                    CharacterType = CharacterData.CharacterTypes.Barbarian,
                    CharacterLevel = 5,
                    OpenGraphObjectInfo = new AchievementsData.OpenGraphObjectInfo
                    {
                        FacebookActionType = AchievementsData.FacebookActionTypes.LEVEL_UP,
                        FacebookAssociatedObject = AchievementsData.FacebookAssociatedObjects.LEVEL_UP
                    }
                }
            },
            {
                25,
                new AchievementsData.AchievementFacebookAction
                {
                    CharacterType = CharacterData.CharacterTypes.Barbarian,
                    CharacterLevel = 15,
                    OpenGraphObjectInfo = new AchievementsData.OpenGraphObjectInfo
                    {
                        FacebookActionType = AchievementsData.FacebookActionTypes.LEVEL_UP,
                        FacebookAssociatedObject = AchievementsData.FacebookAssociatedObjects.LEVEL_UP
                    }
                }
            },
            {
                26,
                new AchievementsData.AchievementFacebookAction
                {
                    CharacterType = CharacterData.CharacterTypes.Barbarian,
                    CharacterLevel = 20,
                    OpenGraphObjectInfo = new AchievementsData.OpenGraphObjectInfo
                    {
                        FacebookActionType = AchievementsData.FacebookActionTypes.LEVEL_UP,
                        FacebookAssociatedObject = AchievementsData.FacebookAssociatedObjects.LEVEL_UP
                    }
                }
            },
            {
                27,
                new AchievementsData.AchievementFacebookAction
                {
                    CharacterType = CharacterData.CharacterTypes.Dwarf,
                    CharacterLevel = 5,
                    OpenGraphObjectInfo = new AchievementsData.OpenGraphObjectInfo
                    {
                        FacebookActionType = AchievementsData.FacebookActionTypes.LEVEL_UP,
                        FacebookAssociatedObject = AchievementsData.FacebookAssociatedObjects.LEVEL_UP
                    }
                }
            },
            {
                28,
                new AchievementsData.AchievementFacebookAction
                {
                    CharacterType = CharacterData.CharacterTypes.Dwarf,
                    CharacterLevel = 15,
                    OpenGraphObjectInfo = new AchievementsData.OpenGraphObjectInfo
                    {
                        FacebookActionType = AchievementsData.FacebookActionTypes.LEVEL_UP,
                        FacebookAssociatedObject = AchievementsData.FacebookAssociatedObjects.LEVEL_UP
                    }
                }
            },
            {
                29,
                new AchievementsData.AchievementFacebookAction
                {
                    CharacterType = CharacterData.CharacterTypes.Dwarf,
                    CharacterLevel = 20,
                    OpenGraphObjectInfo = new AchievementsData.OpenGraphObjectInfo
                    {
                        FacebookActionType = AchievementsData.FacebookActionTypes.LEVEL_UP,
                        FacebookAssociatedObject = AchievementsData.FacebookAssociatedObjects.LEVEL_UP
                    }
                }
            },
            {
                30,
                new AchievementsData.AchievementFacebookAction
                {
                    CharacterType = CharacterData.CharacterTypes.Pirate,
                    CharacterLevel = 5,
                    OpenGraphObjectInfo = new AchievementsData.OpenGraphObjectInfo
                    {
                        FacebookActionType = AchievementsData.FacebookActionTypes.LEVEL_UP,
                        FacebookAssociatedObject = AchievementsData.FacebookAssociatedObjects.LEVEL_UP
                    }
                }
            },
            {
                31,
                new AchievementsData.AchievementFacebookAction
                {
                    CharacterType = CharacterData.CharacterTypes.Pirate,
                    CharacterLevel = 15,
                    OpenGraphObjectInfo = new AchievementsData.OpenGraphObjectInfo
                    {
                        FacebookActionType = AchievementsData.FacebookActionTypes.LEVEL_UP,
                        FacebookAssociatedObject = AchievementsData.FacebookAssociatedObjects.LEVEL_UP
                    }
                }
            },
            {
                32,
                new AchievementsData.AchievementFacebookAction
                {
                    CharacterType = CharacterData.CharacterTypes.Pirate,
                    CharacterLevel = 20,
                    OpenGraphObjectInfo = new AchievementsData.OpenGraphObjectInfo
                    {
                        FacebookActionType = AchievementsData.FacebookActionTypes.LEVEL_UP,
                        FacebookAssociatedObject = AchievementsData.FacebookAssociatedObjects.LEVEL_UP
                    }
                }
            },
            {
                33,
                new AchievementsData.AchievementFacebookAction
                {
                    ProgressAchievementSubType = AchievementsData.ProgressAchievementSubType.RankUp,
                    OpenGraphObjectInfo = new AchievementsData.OpenGraphObjectInfo
                    {
                        FacebookActionType = AchievementsData.FacebookActionTypes.RANK_UP,
                        FacebookAssociatedObject = AchievementsData.FacebookAssociatedObjects.RANK_UP
                    }
                }
            },
            {
                34,
                new AchievementsData.AchievementFacebookAction
                {
                    OpenGraphObjectInfo = new AchievementsData.OpenGraphObjectInfo
                    {
                        FacebookActionType = AchievementsData.FacebookActionTypes.BATTLE_STAGE,
                        FacebookAssociatedObject = AchievementsData.FacebookAssociatedObjects.BATTLE_STAGE
                    }
                }
            },
            {
                35,
                new AchievementsData.AchievementFacebookAction
                {
                    EnemyKillType = AchievementsData.EnemyKillType.Type,
                    EnemyRace = AIRaces.Beast,
                    OpenGraphObjectInfo = new AchievementsData.OpenGraphObjectInfo
                    {
                        FacebookActionType = AchievementsData.FacebookActionTypes.KILL_ENEMY,
                        FacebookAssociatedObject = AchievementsData.FacebookAssociatedObjects.KILL_ENEMY
                    }
                }
            },
            {
                36,
                new AchievementsData.AchievementFacebookAction
                {
                    EnemyKillType = AchievementsData.EnemyKillType.Type,
                    EnemyRace = AIRaces.Humanoid,
                    OpenGraphObjectInfo = new AchievementsData.OpenGraphObjectInfo
                    {
                        FacebookActionType = AchievementsData.FacebookActionTypes.KILL_ENEMY,
                        FacebookAssociatedObject = AchievementsData.FacebookAssociatedObjects.KILL_ENEMY
                    }
                }
            },
            {
                37,
                new AchievementsData.AchievementFacebookAction
                {
                    EnemyKillType = AchievementsData.EnemyKillType.Type,
                    EnemyRace = AIRaces.Undead,
                    OpenGraphObjectInfo = new AchievementsData.OpenGraphObjectInfo
                    {
                        FacebookActionType = AchievementsData.FacebookActionTypes.KILL_ENEMY,
                        FacebookAssociatedObject = AchievementsData.FacebookAssociatedObjects.KILL_ENEMY
                    }
                }
            },
            {
                38,
                new AchievementsData.AchievementFacebookAction
                {
                    EnemyKillType = AchievementsData.EnemyKillType.Type,
                    EnemyRace = AIRaces.Reptile,
                    OpenGraphObjectInfo = new AchievementsData.OpenGraphObjectInfo
                    {
                        FacebookActionType = AchievementsData.FacebookActionTypes.KILL_ENEMY,
                        FacebookAssociatedObject = AchievementsData.FacebookAssociatedObjects.KILL_ENEMY
                    }
                }
            },
            {
                39,
                new AchievementsData.AchievementFacebookAction
                {
                    EnemyKillType = AchievementsData.EnemyKillType.Type,
                    EnemyRace = AIRaces.Plant,
                    OpenGraphObjectInfo = new AchievementsData.OpenGraphObjectInfo
                    {
                        FacebookActionType = AchievementsData.FacebookActionTypes.KILL_ENEMY,
                        FacebookAssociatedObject = AchievementsData.FacebookAssociatedObjects.KILL_ENEMY
                    }
                }
            },
            {
                40,
                new AchievementsData.AchievementFacebookAction
                {
                    OpenGraphObjectInfo = new AchievementsData.OpenGraphObjectInfo
                    {
                        FacebookActionType = AchievementsData.FacebookActionTypes.BATTLE_PLAYER,
                        FacebookAssociatedObject = AchievementsData.FacebookAssociatedObjects.BATTLE_STAGE
                    }
                }
            }
        };
    }

    /// <summary>
    /// Writes the achievement dictionary to achievements6.bytes under
    /// Application.persistentDataPath. The file holds a four-byte Int32 version followed directly
    /// by the serialized payload, with no length field, so the payload size is the file length
    /// minus four; a 1,000-byte payload gives a 1,004-byte file. The method reads
    /// LegendaryTeam.Instance.Achievements as it stands when called, so the file reflects whatever
    /// the dictionary holds at that moment.
    /// </summary>
    private static void WriteAchievementsToByteFile()
    {
        // Serialization runs before the file is opened, so if it throws, no file is created and
        // any existing file is left untouched. The whole dictionary becomes one in-memory byte
        // array, and its length is later used as the write count.
        byte[] data = BaseAchievement.SerializeDictionary(LegendaryTeam.Instance.Achievements);

        // The version occupies the first four bytes of the file, so a reader can check it before
        // parsing the payload. It is a local constant, so this method always writes 1.
        const int version = 1;
        // FileMode.Create creates the file if it is missing and truncates it to zero length if it
        // exists, so each call replaces the previous contents rather than appending.
        // Application.persistentDataPath is Unity's per-application writable data folder, and the
        // file name is appended with a '/' separator.
        var stream = new FileStream(Application.persistentDataPath + "/achievements6.bytes", FileMode.Create,
                                    FileAccess.ReadWrite);
        // BitConverter.GetBytes on an int returns exactly four bytes, which matches the count of
        // 4. Their order follows BitConverter.IsLittleEndian, so on a little-endian device version
        // 1 is written as 01 00 00 00.
        stream.Write(BitConverter.GetBytes(version), 0, 4);
        // The payload starts immediately at file offset 4. Writing from index 0 for data.Length
        // bytes copies the whole serialized array.
        stream.Write(data, 0, data.Length);
    }
}
