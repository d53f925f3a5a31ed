// The start's main level, windows-map-tutorial area: the tutorial's prefab (GUI/TutorialManager).
using UnityEngine;

public static partial class Program
{
    static partial void RegisterWindowsPrefabs()
    {
        var tutorial = Root<TutorialManager>("TutorialManager");
        // The hints are hidden until a step shows them (a shown one gets its tween then).
        foreach (var hint in new Component[] { tutorial.ArrowSprite, tutorial.PointerSprite, tutorial.DragSprite, tutorial.EnteringFightTransform, tutorial.TargetLocationAnimationTransform })
            hint.gameObject.SetActive(false);
        TapArea<Button_Tutorial_SkipTutorial>(tutorial.SkipButtonTransform);
        TapArea<Button_Tutorial_EnterFight>(tutorial.EnteringFightTransform);
        var instructions = tutorial.TutorialInstructions = Child<Window_Tutorial_TutorialInstructions>("TutorialInstructions", tutorial.transform);
        TapArea<Button_Tutorial_FinishTextWrite>(Node("Button_Tutorial_FinishTextWrite", instructions.transform).transform);
        instructions.gameObject.SetActive(false);
        EngineHost.RegisterResource("GUI/TutorialManager", tutorial.gameObject);
    }

    // A button's script on an object the scene already has: a sprite with a collider to take the tap.
    static T TapArea<T>(Transform node) where T : Component
    {
        node.gameObject.AddComponent<UISprite>();
        node.gameObject.AddComponent<BoxCollider>();
        return Add<T>(node.gameObject);
    }
}
