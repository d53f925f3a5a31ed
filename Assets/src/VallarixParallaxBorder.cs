using UnityEngine;

public class VallarixParallaxBorder : MonoBehaviour {
	void Start () {
		// Sends this marker's local x, truncated to int, to the manager on its parent. The parent
		// must have a VallarixParallaxManager.
		transform.parent.GetComponent<VallarixParallaxManager>().InitializeBorders((int)transform.localPosition.x);
	}
}
