/*
 * Serializable record linking a window identifier to its transform and child level.
 */
using UnityEngine;

namespace Assets.Scripts.GUI.Window {
    [System.Serializable]
    public class WindowData {
        public WindowIdentifiers WindowIdentifier;
        public Transform WindowTransform;
        public byte ChildLevel;
    }
}
