/*
 * Drifts a cloud along local X between -FloatDistance and +FloatDistance at a random speed,
 * holding its starting Y and a Z of 0. Start sets the borders and picks speed, facing and a random
 * direction. FixedUpdate then moves the cloud each physics step. When it leaves the band,
 * RearrangeValues picks a new speed, snaps the cloud to a randomly chosen border and points it
 * back inward.
 */
using UnityEngine;
using System;
using LegendaryLibrary;

public class CloudMovement : MonoBehaviour
{
    public UISprite Sprite;
    public int FloatDistance;

    private float _velocity;
    private int _rotation;
    private int _direction;
    private int _minRotation;
    private int _maxRotation;
    private float _leftBorder;
    private float _rightBorder;
    private float _initialYPosition;

    // Use this for initialization
    void Start()
    {
        _leftBorder = -FloatDistance;
        _rightBorder = FloatDistance;
        _initialYPosition = transform.localPosition.y;
        RearrangeValues(true);
        // Turns the cloud about Y by 0 or 180 degrees.
        transform.rotation = Quaternion.Euler(0, _rotation, 0);
    }

    void FixedUpdate()
    {
        // Example: velocity 30, direction -1 and fixedDeltaTime 0.02 move the cloud 0.6 units left
        // per step.
        var xpos = transform.localPosition.x + (_velocity * _direction * Time.fixedDeltaTime);
        transform.localPosition = new Vector3(xpos, _initialYPosition, 0);

        if (transform.localPosition.x < _leftBorder || transform.localPosition.x > _rightBorder)
        {
            RearrangeValues(false);
        }
    }

    private void RearrangeValues(bool isInStart)
    {
        _velocity = RandomNumberGenerator.Instance.Random(25f, 50f);
        var rot = RandomNumberGenerator.Instance.Random(0, 180);
        // Draws below 90 face 0 degrees; the rest face 180.
        _rotation = rot < 90 ? 0 : 180;

        if (isInStart)
        {
            var direction = RandomNumberGenerator.Instance.Random(-1, 1);
            // A negative draw moves left; zero or positive moves right.
            _direction = direction < 0 ? -1 : 1;
        }
        else
        {
            var xPos = RandomNumberGenerator.Instance.Random(_leftBorder, _rightBorder);

            // The borders are symmetric, so the middle is 0.
            var middle = ((_leftBorder + _rightBorder) / 2);

            // Example: with FloatDistance 100, a draw of -30 snaps to -100 and moves right, while
            // a draw of 40 snaps to 100 and moves left.
            var isLeft = xPos < middle;
            var to = isLeft ? _leftBorder : _rightBorder;

            if (Math.Abs(to - _leftBorder) < Mathf.Epsilon)
            {
                _direction = 1;
            }
            else if (Math.Abs(to - _rightBorder) < Mathf.Epsilon)
            {
                _direction = -1;
            }

            // Placing x exactly on the border keeps the strict out-of-band check from firing again
            // before the cloud moves inward.
            transform.localPosition = new Vector3(to, transform.localPosition.y, transform.localPosition.z);
        }
    }
}
