/*
 * A single map cloud. It registers with CloudController on Awake and drifts back and forth while
 * enabled. When its continent opens, it slides away in its configured direction and fades out.
 * Direction offsets come from CalculateDelta, scaled by different distances for the idle drift and
 * the disappear motion.
 */
using LegendaryLibrary.Models.General;

using UnityEngine;

namespace Assets.Scripts.GUI.Map.Cloud
{
    public class CloudItem : MonoBehaviour
    {
        /// <summary>
        /// The continent this cloud covers. It is the key under which the cloud registers.
        /// </summary>
        public MapData.MapTypes CurrentContinent;

        /// <summary>
        /// Direction used only by the disappear animation. It is set in the inspector.
        /// </summary>
        [SerializeField]
        private AnimationDirections AnimationDirection;

        private AnimationDirections _defaultRandomDirection;

        /// <summary>
        /// The disappear motion moves 300 units over 3 seconds.
        /// </summary>
        private readonly float _disappearMovementCoefficient = 300f;
        private readonly float _disapperAnimationDuration = 3f;

        /// <summary>
        /// The idle drift moves 15 units per axis, with a base duration of 10 seconds.
        /// </summary>
        private readonly float _defaultMovementCoefficient = 15f;
        private readonly float _defaultAnimationDuration = 10f;

        private void Awake()
        {
            // Relies on LegendaryTeam.Instance.CloudController already existing when this cloud
            // wakes.
            LegendaryTeam.Instance.CloudController.RegisterCloudItem( CurrentContinent, this );
        }

        private void OnEnable()
        {
            // Unity's int Random.Range excludes its maximum, so the idle direction is drawn from
            // Left through Bottom and BottomLeft never comes up.
            _defaultRandomDirection = (AnimationDirections) Random.Range( (int) AnimationDirections.Left, (int) AnimationDirections.BottomLeft );

            PlayDefaultAnimation();
        }

        private Vector2 CalculateDelta( float movementCoefficient, AnimationDirections animationDirection )
        {
            // Left is the default for any direction not matched below. Diagonals move the full
            // coefficient on both axes. For example, TopRight with 15 gives (15, 15), a distance
            // of about 21.2.
            Vector2 result = Vector2.left * movementCoefficient;

            switch ( animationDirection )
            {
                case AnimationDirections.Left:
                    result = Vector2.left * movementCoefficient;

                    break;

                case AnimationDirections.TopLeft:
                    result = new Vector2( -movementCoefficient, movementCoefficient );

                    break;

                case AnimationDirections.Top:
                    result = Vector2.up * movementCoefficient;

                    break;

                case AnimationDirections.TopRight:
                    result = new Vector2( movementCoefficient, movementCoefficient );

                    break;

                case AnimationDirections.Right:
                    result = Vector2.right * movementCoefficient;

                    break;

                case AnimationDirections.BottomRight:
                    result = new Vector2( movementCoefficient, -movementCoefficient );

                    break;

                case AnimationDirections.Bottom:
                    result = Vector2.down * movementCoefficient;

                    break;

                case AnimationDirections.BottomLeft:
                    result = new Vector2( -movementCoefficient, -movementCoefficient );

                    break;
            }

            return result;
        }

        public void PlayDisappearAnimation()
        {
            // The target is computed from the current local position. For example, Top gives a
            // move of 300 units upward.
            Vector2 cachedPositionFrom = transform.localPosition;
            Vector2 cachedPositionTo = cachedPositionFrom + CalculateDelta( _disappearMovementCoefficient, AnimationDirection );

            LeanTween.moveLocal( gameObject, cachedPositionTo, _disapperAnimationDuration ).setEase( LeanTweenType.easeInOutCubic );

            // The colour is captured once, so the RGB values stay fixed while only alpha tweens
            // from its current value to 0, in step with the move.
            Color color = gameObject.GetComponent<UISprite>().color;

            LeanTween.value( gameObject, value =>
                                         {
                                             gameObject.GetComponent<UISprite>().color = new Color( color.r, color.g, color.b, value );
                                         },
                             color.a,
                             0,
                             _disapperAnimationDuration ).setEase( LeanTweenType.easeInOutCubic );
        }

        private void PlayDefaultAnimation()
        {
            Vector2 cachedPositionFrom = transform.localPosition;
            Vector2 cachedPositionTo = cachedPositionFrom + CalculateDelta( _defaultMovementCoefficient, _defaultRandomDirection );

            // The duration is picked between 5 and 10 seconds, so clouds drift out of step with
            // each other.
            float animationDuration = Random.Range( _defaultAnimationDuration * 0.5f, _defaultAnimationDuration * 1f );

            // Ping-pong looping moves the cloud to the offset and back without end.
            LeanTween.moveLocal( gameObject, cachedPositionTo, animationDuration ).setEase( LeanTweenType.linear ).setLoopPingPong();
        }

        private enum AnimationDirections
        {
            Left,
            TopLeft,
            Top,
            TopRight,
            Right,
            BottomRight,
            Bottom,
            BottomLeft
        }
    }
}
