/*
 * Moves this button under the Panel child of Tutorial(Clone) on start, with local z set to 0. On
 * click it restores the original parent and z, refreshes its sprites, and advances the tutorial.
 */
using UnityEngine;

public class Button_Tutorial_PointOut : MonoBehaviour {
  private float _oldZ;
  private Transform _oldParent;
  void Start()
  {
    _oldZ = transform.localPosition.z;
    _oldParent = transform.parent;
    // Requires an object named Tutorial(Clone) with a child named Panel to exist when Start runs.
    transform.parent = GameObject.Find("Tutorial(Clone)").transform.FindChild("Panel");
    transform.localPosition = new Vector3(transform.localPosition.x, transform.localPosition.y, 0.0f);
    foreach (UISprite go in (gameObject.GetComponentsInChildren<UISprite>())) {
      go.ParentHasChanged();
    }
  }

  void OnClick()
  {
		transform.parent = _oldParent;
		transform.localPosition = new Vector3(transform.localPosition.x, transform.localPosition.y, _oldZ);
		foreach(UISprite go in (gameObject.GetComponentsInChildren<UISprite>())) {
			go.ParentHasChanged();
		}
   LegendaryTeam.Instance.TutorialController.ProceedToNextStep();
  }
}
