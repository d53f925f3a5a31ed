/*
 * Removes this object's UIStretch component during Start, then removes itself.
 */
using UnityEngine;

public class LateStretchRemover : MonoBehaviour
{
	void Start()
	{
		Destroy(gameObject.GetComponent<UIStretch>());
		Destroy(this);
	}
}
