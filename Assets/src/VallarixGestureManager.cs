/*
 * Turns Unity touches into tap, double tap, finger down/up, drag, four-way swipe and pinch events.
 * The public static events count subscriptions and switch the scene Instance on when one arrives,
 * and Awake switches it off while none exist. Update follows only touch 0 through down, move and
 * release in instance fields, and reads touch 1 for pinch while touch 0 is down.
 */
using UnityEngine;

public class VallarixGestureManager : MonoBehaviour {
	public delegate void DragBeginEventHandler(Vector2 fingerPos, Vector2 startPos);
	public delegate void DragEndEventHandler(Vector2 fingerPos);
	public delegate void DragMoveEventHandler(Vector2 fingerPos, Vector2 delta);
	public delegate void PinchBeginEventHandler(Vector2 midPos);
	public delegate void PinchEndEventHandler();
	public delegate void PinchMoveEventHandler(float delta);
	public delegate void SwipeEventHandler(Vector2 startPos, Vector2 endPos, SwipeDirection direction, Vector2 velocity);
	public delegate void TapEventHandler(Vector2 fingerPos);
	
	/// <summary>
	/// Null until Awake, so subscriptions made earlier cannot switch the object on.
	/// </summary>
	public static VallarixGestureManager Instance;
	
	// Add/remove & event
	private static int _listenerCount;
	
	// Tap event
	static event TapEventHandler OnTapEvent;
	// Double tap event
	static event TapEventHandler OnDoubleTapEvent;
	// Finger down event
	static event TapEventHandler OnFingerDownEvent;
	// Finger up event
	static event TapEventHandler OnFingerUpEvent;
	// Drag events
	static event DragBeginEventHandler OnDragBeginEvent;
	static event DragMoveEventHandler OnDragMoveEvent;
	static event DragEndEventHandler OnDragEndEvent;
	// Swipe event
	static event SwipeEventHandler OnSwipeEvent;
	// Pinch events
	static event PinchBeginEventHandler OnPinchBeginEvent;
	static event PinchMoveEventHandler OnPinchMoveEvent;
	static event PinchEndEventHandler OnPinchEndEvent;
	
	// Touch start
	private Touch _selectedTouch;
	private Vector2 _startPoint;
	/// <summary>
	/// Stays at the start point until the drag threshold is crossed, so that threshold is measured
	/// from where the finger landed; the next touch's double-tap check also compares against it.
	/// </summary>
	private Vector2 _prevPoint;
	private Vector2 _touchPoint;
	private Vector2 _deltaMove;
	// Touch state checkers
	private bool _isTouchDown;
	private bool _isSecondTouchDown;
	// Old distance of second finger
	private float _twoFingerDistance;
	// Moved
	private bool _isMoved;
	// Swipe
	private SwipeDirection _swipeDirection;
	private bool _isSwipeFailed; // Set when the drag breaks the prerequisites of a swipe
	/// <summary>
	/// Gives the elapsed time for swipe velocity and, for the next touch, the double-tap interval.
	/// </summary>
	private float _startTime;
	private float _lastMoveTime; // To avoid swipe
	
	#region Events
	/// <summary>
	/// Each accessor updates the shared listener count, so subscribing to any gesture reactivates
	/// the manager's object.
	/// </summary>
	public static event TapEventHandler OnTap {
		add {
			OnTapEvent += value;
			AdditionControl();
		}
		remove {
			OnTapEvent -= value;
			RemovalControl();
		}
	}
	
	public static event TapEventHandler OnDoubleTap {
		add {
			OnDoubleTapEvent += value;
			AdditionControl();
		}
		remove {
			OnDoubleTapEvent -= value;
			RemovalControl();
		}
	}
	
	public static event TapEventHandler OnFingerDown {
		add {
			OnFingerDownEvent += value;
			AdditionControl();
		}
		remove {
			OnFingerDownEvent -= value;
			RemovalControl();
		}
	}
	
	public static event TapEventHandler OnFingerUp {
		add {
			OnFingerUpEvent += value;
			AdditionControl();
		}
		remove {
			OnFingerUpEvent -= value;
			RemovalControl();
		}
	}
	
	public static event DragBeginEventHandler OnDragBegin {
		add {
			OnDragBeginEvent += value;
			AdditionControl();
		}
		remove {
			OnDragBeginEvent -= value;
			RemovalControl();
		}
	}
	
	public static event DragMoveEventHandler OnDragMove {
		add {
			OnDragMoveEvent += value;
			AdditionControl();
		}
		remove {
			OnDragMoveEvent -= value;
			RemovalControl();
		}
	}
	
	public static event DragEndEventHandler OnDragEnd {
		add {
			OnDragEndEvent += value;
			AdditionControl();
		}
		remove {
			OnDragEndEvent -= value;
			RemovalControl();
		}
	}
	
	public static event SwipeEventHandler OnSwipe {
		add {
			OnSwipeEvent += value;
			AdditionControl();
		}
		remove {
			OnSwipeEvent -= value;
			RemovalControl();
		}
	}
	
	public static event PinchBeginEventHandler OnPinchBegin {
		add {
			OnPinchBeginEvent += value;
			AdditionControl();
		}
		remove {
			OnPinchBeginEvent -= value;
			RemovalControl();
		}
	}
	
	public static event PinchMoveEventHandler OnPinchMove {
		add {
			OnPinchMoveEvent += value;
			AdditionControl();
		}
		remove {
			OnPinchMoveEvent -= value;
			RemovalControl();
		}
	}
	
	public static event PinchEndEventHandler OnPinchEnd {
		add {
			OnPinchEndEvent += value;
			AdditionControl();
		}
		remove {
			OnPinchEndEvent -= value;
			RemovalControl();
		}
	}
	#endregion
	
	#region Fire methods
	private void FireOnTapEvent(Vector2 fingerPos) {
		if(OnTapEvent != null)
			OnTapEvent(fingerPos);
	}
	
	private void FireOnDoubleTapEvent(Vector2 fingerPos) {
		if(OnDoubleTapEvent != null)
			OnDoubleTapEvent(fingerPos);
	}
	
	private void FireOnFingerDownEvent(Vector2 fingerPos) {
		if(OnFingerDownEvent != null)
			OnFingerDownEvent(fingerPos);
	}
	
	private void FireOnFingerUpEvent(Vector2 fingerPos) {
		if(OnFingerUpEvent != null)
			OnFingerUpEvent(fingerPos);
	}
	
	private void FireOnDragBeginEvent(Vector2 fingerPos, Vector2 startPos) {
		if(OnDragBeginEvent != null)
			OnDragBeginEvent(fingerPos, startPos);
	}
	
	private void FireOnDragMoveEvent(Vector2 fingerPos, Vector2 delta) {
		if(OnDragMoveEvent != null)
			OnDragMoveEvent(fingerPos, delta);
	}
	
	private void FireOnDragEndEvent(Vector2 fingerPos) {
		if(OnDragEndEvent != null)
			OnDragEndEvent(fingerPos);
	}
	
	private void FireOnSwipeEvent(Vector2 startPos, Vector2 endPos, SwipeDirection direction, Vector2 velocity) {
		if(OnSwipeEvent != null)
			OnSwipeEvent(startPos, endPos, direction, velocity);
	}
	
	private void FireOnPinchBeginEvent(Vector2 midPos) {
		if(OnPinchBeginEvent != null)
			OnPinchBeginEvent(midPos);
	}
	
	private void FireOnPinchMoveEvent(float delta) {
		if(OnPinchMoveEvent != null)
			OnPinchMoveEvent(delta);
	}
	
	private void FireOnPinchEndEvent() {
		if(OnPinchEndEvent != null)
			OnPinchEndEvent();
	}
	#endregion
	
	#region Unity methods
	
	private static void AdditionControl() {
		_listenerCount++;
		if(Instance != null) {
			Instance.gameObject.SetActive(true);
		}
	}
	
	/// <summary>
	/// The object is never switched off here, so it keeps processing touches after the last handler
	/// leaves.
	/// </summary>
	private static void RemovalControl() {
		if(_listenerCount > 0) {
			_listenerCount--;
		}
	}
	
	/// <summary>
	/// Disables its own object when nobody has subscribed yet.
	/// </summary>
	void Awake() {
		Instance = gameObject.GetComponent<VallarixGestureManager>();
		if(_listenerCount == 0) {
			gameObject.SetActive(false);
		}
	}
	
	/// <summary>
	/// Drops any touch followed before deactivation, so a stale release is not reported.
	/// </summary>
	void OnEnable() {
		_isTouchDown = false;
		_isSecondTouchDown = false;
	}
	
	/// <summary>
	/// A touch is picked up on its Began frame and handled from the next frame on.
	/// </summary>
	void Update() {
		if(Input.touchCount > 0) {
			_selectedTouch = Input.GetTouch(0);
			
			if(_isTouchDown) {
				_touchPoint = _selectedTouch.position;
				_deltaMove = _touchPoint - _prevPoint;
				
				#region Ended or Canceled
				// Tap is reported at the start point; finger up is raised on every release, after
				// drag end, swipe or tap.
				if(_selectedTouch.phase == TouchPhase.Ended || _selectedTouch.phase == TouchPhase.Canceled) {
					_isTouchDown = false;
					// Drag end
					if(_isMoved) {
						FireOnDragEndEvent(_touchPoint);
						// A swipe needs an unbroken drag and some movement within the last second
						// before release.
						if(!_isSwipeFailed && Time.time - _lastMoveTime <= 1f) {
							// Swipe
							var timeDif = Time.time - _startTime;
							// Velocity is overall displacement over time since touch start:
							// (100,200) to (400,200) in 0.5 s gives (600,0) pixels per second.
							FireOnSwipeEvent(_startPoint, _touchPoint, _swipeDirection, new Vector2((_touchPoint.x - _startPoint.x) / timeDif, (_touchPoint.y - _startPoint.y) / timeDif));
						}
					} else {
						FireOnTapEvent(_startPoint);
					}
						
					FireOnFingerUpEvent(_touchPoint);
					
					// Second finger is up
					if(_isSecondTouchDown) {
						// _isSecondTouchDown is only cleared at the next Began.
						FireOnPinchEndEvent();
					}
					
					return;
				}
				#endregion
				
				#region Move
				// The drag starts once the finger is at least sqrt(40), about 6.3 pixels, from its
				// start. The swipe direction comes from the dominant axis of that offset: (-8,3)
				// gives Left, and on a tie the vertical axis wins.
				if(!_isMoved && _deltaMove.sqrMagnitude >= 40) {
					
					if(Mathf.Abs(_deltaMove.x) > Mathf.Abs(_deltaMove.y)) {
						_deltaMove = Vector2.right * Mathf.Sign(_deltaMove.x);
					} else {
						_deltaMove = Vector2.up * Mathf.Sign(_deltaMove.y);
					}
					
					if(Mathf.Abs(_deltaMove.x) > 0) {
						if(_deltaMove.x > 0) {
							_swipeDirection = SwipeDirection.Right;
						} else {
							_swipeDirection = SwipeDirection.Left;
						}
					}
					
					if(Mathf.Abs(_deltaMove.y) > 0) {
						if(_deltaMove.y > 0) {
							_swipeDirection = SwipeDirection.Up;
						} else {
							_swipeDirection = SwipeDirection.Down;
						}
					}
					
					_lastMoveTime = Time.time;
					
					FireOnDragBeginEvent(_touchPoint, _startPoint);
					// The first drag frame raises drag begin but no drag move.
					_prevPoint = _touchPoint;
					_isMoved = true;
				} else if(_isMoved && _deltaMove.sqrMagnitude > 0) {
					
					// Any backward motion along the swipe direction, or more than a second since
					// the last movement, breaks the swipe for the rest of the touch; sideways
					// motion does not.
					if(!_isSwipeFailed) {
						if( (_swipeDirection == SwipeDirection.Right && _deltaMove.x < 0 
							|| _swipeDirection == SwipeDirection.Left && _deltaMove.x > 0 
							|| _swipeDirection == SwipeDirection.Up && _deltaMove.y < 0
							|| _swipeDirection == SwipeDirection.Down && _deltaMove.y > 0) || Time.time - _lastMoveTime > 1f) {
							
							_isSwipeFailed = true;
						}
						_lastMoveTime = Time.time;
					}
					
					// Receives the raw per-frame delta in pixels; only the first drag frame's
					// delta is snapped to a unit vector, and that one is not sent.
					FireOnDragMoveEvent(_touchPoint, _deltaMove);
					_prevPoint = _touchPoint;
				}
				#endregion
				
				// Pinch
				if(Input.touchCount > 1) {
					// Pinch distance is measured from touch 0's current point to touch 1; a second
					// finger that stays stationary does not start a pinch.
					var secondTouch = Input.GetTouch(1);
					if(_isSecondTouchDown) {
						var distance = Vector2.Distance(_touchPoint, secondTouch.position);
						// Positive while the fingers spread: a spacing of 200 growing to 230 sends
						// +30.
						FireOnPinchMoveEvent(distance - _twoFingerDistance);
						_twoFingerDistance = distance;
						
						// End for second finger
						if(secondTouch.phase == TouchPhase.Canceled || secondTouch.phase == TouchPhase.Ended) {
							_isSecondTouchDown = false;
							FireOnPinchEndEvent();
						}
					} else if(secondTouch.phase == TouchPhase.Began || secondTouch.phase == TouchPhase.Moved) {
						_isSecondTouchDown = true;
						_twoFingerDistance = Vector2.Distance(_touchPoint, secondTouch.position);
						FireOnPinchBeginEvent((_touchPoint + secondTouch.position) / 2);
					} 
				}
				
				#region Began
			} else if(_selectedTouch.phase == TouchPhase.Began) {
				_startPoint = _selectedTouch.position;
				
				// Double tap
				if((_startPoint - _prevPoint).magnitude < 100 && (Time.time - _startTime) < 0.3f) {
					FireOnDoubleTapEvent(_touchPoint);
				}
				
				// The double-tap test above must read the previous touch's start time and last
				// point before they are overwritten; each non-dragging touch still also raises a
				// tap.
				_startTime = Time.time;
				
				_isSecondTouchDown = false;
				_prevPoint = _startPoint;
				_isSwipeFailed = false;
				// First finger down
				_isTouchDown = true;
				_isMoved = false;
				FireOnFingerDownEvent(_startPoint);
			}
			#endregion
		}
	}
	#endregion
	
	/// <summary>
	/// Marks the current touch as dragging, so release raises drag end instead of tap and further
	/// movement raises drag move without drag begin.
	/// </summary>
	public static void ForceToEnterDragMove(Vector2 touchPosition) {
		Instance._isMoved = true;
		Instance._touchPoint = touchPosition;
	}
}
