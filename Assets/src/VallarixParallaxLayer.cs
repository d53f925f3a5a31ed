using UnityEngine;

/// <summary>
/// A layer of a VallarixParallaxManager. It registers itself with the manager above it and moves
/// sideways by the manager's point times its ParallaxFactor, so farther layers can move less.
/// </summary>
public class VallarixParallaxLayer : MonoBehaviour
{
    public float ParallaxFactor = 1f;

    private float _startX;

    private void Awake()
    {
        _startX = transform.localPosition.x;
        VallarixParallaxManager manager = GetComponentInParent<VallarixParallaxManager>();
        if (manager != null)
        {
            manager.RegisterParallaxLayer(this);
        }
    }

    public void UpdateCoordinates(float point)
    {
        Vector3 position = transform.localPosition;
        transform.localPosition = new Vector3(_startX + point * ParallaxFactor, position.y, position.z);
    }
}
