// The start's main level, windows-map-tutorial area: the tutorial's prefab (GUI/TutorialManager).
using UnityEngine;

public static partial class Program
{
    static partial void RegisterWindowsPrefabs()
    {
        var tutorial = Root<TutorialManager>("TutorialManager");
        tutorial.TutorialInstructions = Child<Window_Tutorial_TutorialInstructions>("TutorialInstructions", tutorial.transform);
        tutorial.PointerSprite.gameObject.SetActive(false); // the hints show when a step points at something
        tutorial.DragSprite.gameObject.SetActive(false);
        EngineHost.RegisterResource("GUI/TutorialManager", tutorial.gameObject);
    }
}
