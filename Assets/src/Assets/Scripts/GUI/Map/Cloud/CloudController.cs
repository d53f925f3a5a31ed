/*
 * Hides the map's clouds over unlocked continents and plays the disappear animation when a new
 * continent opens. CloudItem instances register themselves by continent in the dictionary.
 * OnEnable compares the continent stored in PlayerPrefs under "LastUnlockedContinent" with the
 * current progress. It then decides which clouds to hide or animate and updates the stored value.
 */
using System.Collections.Generic;


using LegendaryLibrary.Models.General;

using UnityEngine;

namespace Assets.Scripts.GUI.Map.Cloud
{
    public class CloudController : MonoBehaviour
    {
        public AudioSource CloudDisappearAudioSource;

        /// <summary>
        /// Maps each continent to the clouds registered for it. Continents with no registered
        /// clouds have no key.
        /// </summary>
        private Dictionary<MapData.MapTypes, List<CloudItem>> _cloudItemDictionary = new Dictionary<MapData.MapTypes, List<CloudItem>>();

        private void OnEnable()
        {
            // First run: no continent is stored yet, so the highest reached continent is recorded
            // and the clouds are set directly, without animation.
            if ( !PlayerPrefs.HasKey( "LastUnlockedContinent" ) )
            {
                MapData.MapTypes targetContinent = LegendaryTeam.Instance.MapController.GetMaximumReachedContinent();
                PlayerPrefs.SetInt( "LastUnlockedContinent",
                                    (int) targetContinent );

                // If the highest mode reached is not Normal, every continent is already open, so
                // all clouds are hidden.
                if ( LegendaryTeam.Instance.UserData.MaxAchievedMapMode != MapData.MapModes.Normal )
                {
                    EnableDisableAllClouds( false );

                    return;
                }

                // First all clouds are shown, then those from Grassland through the reached
                // continent are hidden.
                EnableDisableAllClouds( true );
                EnableDisableClouds( targetContinent );
            }
            else
            {
                MapData.MapTypes currentContinent = LegendaryTeam.Instance.MapController.GetContinentOfStageId( LegendaryTeam.Instance.UserData.MaxAchievedMapId );
                // The stored value is read back as an int and narrowed through byte before the
                // cast to MapTypes.
                MapData.MapTypes lastUnlockedContinent = (MapData.MapTypes) (byte) PlayerPrefs.GetInt( "LastUnlockedContinent" );
                MapData.MapTypes nextContinent = LegendaryTeam.Instance.MapController.GetNextContinent( lastUnlockedContinent );

                // Special case: progress is on Island while Moon was stored. Only the stored value
                // is updated; the clouds are left untouched.
                if ( currentContinent == MapData.MapTypes.Island &&
                     ( lastUnlockedContinent == MapData.MapTypes.Moon ) )
                {
                    PlayerPrefs.SetInt( "LastUnlockedContinent",
                                        (int) currentContinent );

                    return;
                }

                // A new continent counts as just opened when progress sits on the continent after
                // the stored one and MaxAchievedMapId is a multiple of 5. For example, 10 passes
                // and 11 does not.
                if ( currentContinent == nextContinent &&
                     LegendaryTeam.Instance.UserData.MaxAchievedMapId % 5 == 0 )
                {
                    EnableDisableClouds( lastUnlockedContinent );
                    AnimateClouds( LegendaryTeam.Instance.MapController.CurrentContinent );

                    PlayerPrefs.SetInt( "LastUnlockedContinent",
                                        (int) currentContinent );
                }
                else
                {
                    // No newly opened continent. Clouds are hidden through Moon in higher modes,
                    // otherwise through the current continent.
                    EnableDisableClouds( LegendaryTeam.Instance.UserData.MaxAchievedMapMode != MapData.MapModes.Normal ? MapData.MapTypes.Moon : currentContinent );
                }
            }
        }

        /// <summary>
        /// Called from CloudItem.Awake. The list for a continent is created on its first
        /// registration.
        /// </summary>
        public void RegisterCloudItem( MapData.MapTypes mapType, CloudItem cloudItem )
        {
            if ( !_cloudItemDictionary.ContainsKey( mapType ) )
            {
                _cloudItemDictionary.Add( mapType, new List<CloudItem>() );
            }

            _cloudItemDictionary[mapType].Add( cloudItem );
        }

        private void AnimateClouds( MapData.MapTypes mapType )
        {
            // The indexer throws KeyNotFoundException if no cloud was registered for mapType. The
            // sound plays once per cloud while sound is on.
            foreach ( CloudItem cloudItem in _cloudItemDictionary[mapType] )
            {
                if ( LegendaryTeam.Instance.SoundStatus == AudioStatus.On )
                {
                    LegendaryTeamUtils.PlayAudio( CloudDisappearAudioSource, CloudDisappearAudioSource.clip );
                }

                cloudItem.PlayDisappearAnimation();
            }
        }

        private void EnableDisableClouds( MapData.MapTypes currentMap )
        {
            // The loop steps through the enum values in order, so continents up to currentMap are
            // those declared from Grassland up to it. Every cloud in that range is deactivated,
            // and continents without clouds are skipped.
            for ( MapData.MapTypes i = MapData.MapTypes.Grassland; i <= currentMap; i++ )
            {
                if ( _cloudItemDictionary.ContainsKey( i ) )
                {
                    foreach ( CloudItem cloudItem in _cloudItemDictionary[i] )
                    {
                        cloudItem.gameObject.SetActive( false );
                    }
                }
            }
        }

        private void EnableDisableAllClouds( bool isEnabled )
        {
            // Sets the same active state on every registered cloud from Grassland through Moon.
            for ( MapData.MapTypes i = MapData.MapTypes.Grassland; i <= MapData.MapTypes.Moon; i++ )
            {
                if ( _cloudItemDictionary.ContainsKey( i ) )
                {
                    foreach ( CloudItem cloudItem in _cloudItemDictionary[i] )
                    {
                        cloudItem.gameObject.SetActive( isEnabled );
                    }
                }
            }
        }
    }
}
