using System;
using UnityEngine;

namespace Assets.Dranolio.PanAssetBundle.Models
{
    /// <summary>
    /// Model to keep definitions of Assets to be loaded from bundles
    /// Some fields are nullable to keep the model general
    /// </summary>
    [Serializable]
    public class PanAssetDefinition
    {

        #region Fields

        public PanAssetTypes AssetType;

        public string AssetName;

        public Texture2D Texture2D;

        public AudioClip AudioClip;

        public Material TargetMaterialForNGUIAtlas;
        #endregion


        /// <summary>
        /// Contructor to create assetDefinition for loading Atlas from bundle and convert it to NGUI Atlas
        /// </summary>
        /// <param name="assetType">Type of the asset to be loaded</param>
        /// <param name="targetMaterialForNguiAtlas">Used to load desired NGUI Atlas</param>
        public PanAssetDefinition(PanAssetTypes assetType, Material targetMaterialForNguiAtlas)
        {
            AssetType = assetType;
            TargetMaterialForNGUIAtlas = targetMaterialForNguiAtlas;
        }
        public string GetAssetName()
        {
            // Types that have no case here give an empty name.
            string returnValue = string.Empty;

            switch (AssetType)
            {
                case PanAssetTypes.NGUIAtlas:
                case PanAssetTypes.Texture:
                    // Atlas and texture assets both take their name from Texture2D, which must be
                    // set, or a NullReferenceException is thrown.
                    returnValue = Texture2D.name;
                    break;
                case PanAssetTypes.Audio:
                    returnValue = AudioClip.name;
                    break;
                default:
                    break;
            }

            return returnValue;
        }

        public override string ToString()
        {
            return string.Format("AssetType: {0}\nTargetMaterial: {1}\nAssetTexture2D: {2}\nAssetName: {3}", AssetType, TargetMaterialForNGUIAtlas, Texture2D, GetAssetName());
        }
    }
}
