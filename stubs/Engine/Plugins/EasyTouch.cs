// Stand-in for the EasyTouch plug-in (EasyTouch, Gesture): a component that reads touch 0 every
// frame and raises static touch, tap and swipe events. Positions have Unity's bottom-left origin.
using UnityEngine;

public class Gesture
{
	public Vector2 position, startPosition, deltaPosition;
	public EasyTouch.SwipeType swipe;
	public float swipeLength;
	// Seconds since the touch began.
	public float actionTime;

	/// <summary>With guiRect the rect is in GUI screen pixels (top-left origin).</summary>
	public bool IsInRect(Rect rect, bool guiRect)
	{
		return rect.Contains(guiRect ? new Vector2(position.x, Screen.height - position.y) : position);
	}
}

public class EasyTouch : MonoBehaviour
{
	public enum SwipeType { None, Left, Right, Up, Down }

	public delegate void TouchDownHandler(Gesture gesture);
	public delegate void SimpleTapHandler(Gesture gesture);
	public delegate void SwipeStartHandler(Gesture gesture);
	public delegate void SwipeHandler(Gesture gesture);
	public delegate void SwipeEndHandler(Gesture gesture);

	// Raised every frame the finger is down (not on the frame it lifts).
	public static event TouchDownHandler On_TouchDown;
	// Press and release within TapDistance of the start.
	public static event SimpleTapHandler On_SimpleTap;
	// Once the finger has moved more than TapDistance from the start; position is where it went
	// down (a drag command moves in big steps, and a real finger is still near there).
	public static event SwipeStartHandler On_SwipeStart;
	// Every frame of a swipe: deltaPosition since the last frame, swipe its main direction.
	public static event SwipeHandler On_Swipe;
	// On release after a swipe: swipeLength and swipe from the start to the end.
	public static event SwipeEndHandler On_SwipeEnd;

	const float TapDistance = 10f;

	Vector2 start, last;
	float startTime;
	bool down, swiping;

	void Update()
	{
		if (Input.touchCount == 0)
		{
			down = false;
			return;
		}
		Touch t = Input.GetTouch(0);
		if (t.phase == TouchPhase.Began || !down)
		{
			start = last = t.position;
			startTime = Time.time;
			down = true;
			swiping = false;
		}
		Vector2 delta = t.position - last;
		last = t.position;
		bool ended = t.phase == TouchPhase.Ended || t.phase == TouchPhase.Canceled;
		if (!ended && On_TouchDown != null)
			On_TouchDown(Make(t.position, delta, Direction(delta)));
		if (!swiping && (t.position - start).magnitude > TapDistance)
		{
			swiping = true;
			if (On_SwipeStart != null)
				On_SwipeStart(Make(start, delta, Direction(t.position - start)));
		}
		if (swiping && (delta.x != 0 || delta.y != 0) && On_Swipe != null)
			On_Swipe(Make(t.position, delta, Direction(delta)));
		if (ended)
		{
			down = false;
			if (swiping)
			{
				if (On_SwipeEnd != null)
					On_SwipeEnd(Make(t.position, delta, Direction(t.position - start)));
			}
			else if (On_SimpleTap != null)
				On_SimpleTap(Make(t.position, delta, SwipeType.None));
		}
	}

	Gesture Make(Vector2 position, Vector2 delta, SwipeType swipe)
	{
		return new Gesture
		{
			position = position,
			startPosition = start,
			deltaPosition = delta,
			swipe = swipe,
			swipeLength = (last - start).magnitude,
			actionTime = Time.time - startTime
		};
	}

	static SwipeType Direction(Vector2 v)
	{
		if (v.x == 0 && v.y == 0)
			return SwipeType.None;
		if (Mathf.Abs(v.x) > Mathf.Abs(v.y))
			return v.x > 0 ? SwipeType.Right : SwipeType.Left;
		return v.y > 0 ? SwipeType.Up : SwipeType.Down;
	}
}
