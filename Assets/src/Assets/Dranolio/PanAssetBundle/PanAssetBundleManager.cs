/*
 * Keeps a PanAssetBundle reference beside serialized, Inspector-hidden settings: package backups,
 * an asset-exclusion flag and per-platform bundle-required flags.
 */
using Assets.Dranolio.PanAssetBundle;
using Assets.Dranolio.PanAssetBundle.Models;
using UnityEngine;

namespace Assets.Dranolio.PanAssetBundle
{
    /// <summary>
    /// Adding this component makes Unity add a PanAssetBundle too, but this class never assigns the
    /// field below.
    /// </summary>
    [RequireComponent(typeof(PanAssetBundle))]
    public class PanAssetBundleManager : MonoBehaviour
    {
        public PanAssetBundle PanAssetBundle;

        [SerializeField, HideInInspector]
        public PanABPackage[] ABPackageBackups;

        [SerializeField, HideInInspector]
        public bool AreAssetsExcludedFromProject;

        /// <summary>
        /// These flags are separate from PanAssetBundle's same-named ones, whose
        /// WebBundleIsRequired defaults to false.
        /// </summary>
        [SerializeField, HideInInspector]
        public bool WebBundleIsRequired = true;
        [SerializeField, HideInInspector]
        public bool IOSBundleIsRequired = true;
        [SerializeField, HideInInspector]
        public bool WindowsBundleIsRequired;
        [SerializeField, HideInInspector]
        public bool MacBundleIsRequired;
        [SerializeField, HideInInspector]
        public bool LinuxBundleIsRequired;
        [SerializeField, HideInInspector]
        public bool AndroidBundleIsRequired = true;
    }
}
