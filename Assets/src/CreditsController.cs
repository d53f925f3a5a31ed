/*
 * Scrolls a set of credit elements upward after a short delay and rewinds them when a trigger is
 * entered. On enable, reset returns each element to its stored first position and the container to
 * ContainerFirstYPosition, and restores both timers. Update then waits about 1.5 seconds before
 * moving every element up each frame. OnTriggerEnter only sets a flag, which the next Update acts
 * on.
 */
using UnityEngine;
using System.Linq;

public class CreditsController : MonoBehaviour
{
    public Transform Container;
    public float ContainerFirstYPosition;
    public BoxCollider LastElement;

    public Transform[] Elements;
    /// <summary>
    /// Paired with Elements by index, so it needs at least as many entries as Elements.
    /// </summary>
    public Vector3[] ElementsFirstPositions;
    private bool _elementsHasUnvisible;

    private float _scrollTime = 1f;
    public float _scrollSpeed = 0.01f;
    private float _displayTime = 0.5f;

    void OnTriggerEnter()
    {
        _elementsHasUnvisible = true;
    }

    void OnEnable()
    {
        reset();
    }

    // Update is called once per frame
    void Update()
    {

        _displayTime -= Time.deltaTime;

        // _scrollTime drops only after _displayTime goes negative, so scrolling starts about 0.5
        // plus 1 seconds after enable.
        if (_displayTime < 0)
            _scrollTime -= Time.deltaTime;

        if (_scrollTime < 0)
        {
            for (var i = 0; i < Elements.Count(); i++)
            {
                // The step is per frame and not scaled by deltaTime. At 60 frames a second and
                // 0.01, elements move 0.6 units a second.
                Elements[i].transform.Translate(Vector3.up * _scrollSpeed);
            }
        }

        // The rewind runs after this frame's scroll step. Timers are not reset, so scrolling
        // carries on from the next frame.
        if (_elementsHasUnvisible)
        {
            for (var i = 0; i < Elements.Count(); i++)
            {
                Elements[i].transform.localPosition = new Vector3(ElementsFirstPositions[i].x, ElementsFirstPositions[i].y, ElementsFirstPositions[i].z);
            }
            Container.localPosition = new Vector3(Container.localPosition.x, -440, 0);
            _elementsHasUnvisible = false;
        }
    }

    void reset()
    {
        for (var i = 0; i < Elements.Count(); i++)
        {
            Elements[i].transform.localPosition = new Vector3(ElementsFirstPositions[i].x, ElementsFirstPositions[i].y, ElementsFirstPositions[i].z);
        }
        // Unlike the trigger rewind, which uses Y -440, reset uses the configured
        // ContainerFirstYPosition and keeps the container's Z.
        Container.localPosition = new Vector3(Container.localPosition.x, ContainerFirstYPosition, Container.localPosition.z);
        _elementsHasUnvisible = false;
        _scrollTime = 1f;
        _displayTime = 0.5f;
    }
}
