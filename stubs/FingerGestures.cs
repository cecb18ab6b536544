// Replacement for the FingerGestures touch kit: turns the fingers that the player reports in
// Input.touches into static events for finger down, move and up, tap, drag, swipe and pinch.
using System.Collections.Generic;
using UnityEngine;

public static class FingerGestures
{
	public enum SwipeDirection { Right, Left, Up, Down }

	public delegate void FingerDownEventHandler(int fingerIndex, Vector2 fingerPos);
	public delegate void FingerMoveEventHandler(int fingerIndex, Vector2 fingerPos);
	public delegate void FingerUpEventHandler(int fingerIndex, Vector2 fingerPos, float timeHeldDown);
	public delegate void TapEventHandler(Vector2 fingerPos);
	public delegate void DragBeginEventHandler(Vector2 fingerPos, Vector2 startPos);
	public delegate void DragMoveEventHandler(Vector2 fingerPos, Vector2 delta);
	public delegate void DragEndEventHandler(Vector2 fingerPos);
	public delegate void SwipeEventHandler(Vector2 startPos, SwipeDirection direction, float velocity);
	public delegate void PinchMoveEventHandler(Vector2 fingerPos1, Vector2 fingerPos2, float delta);
	public delegate void PinchEndEventHandler(Vector2 fingerPos1, Vector2 fingerPos2);

	public static event FingerDownEventHandler OnFingerDown;
	public static event FingerMoveEventHandler OnFingerMove;
	public static event FingerUpEventHandler OnFingerUp;
	public static event TapEventHandler OnTap;
	public static event DragBeginEventHandler OnDragBegin;
	public static event DragMoveEventHandler OnDragMove;
	public static event DragEndEventHandler OnDragEnd;
	public static event SwipeEventHandler OnSwipe;
	public static event PinchMoveEventHandler OnPinchMove;
	public static event PinchEndEventHandler OnPinchEnd;

	/// <summary>Pixels a finger may move and still tap; beyond them it drags.</summary>
	const float TapRadius = 8f;
	const float SwipeDistance = 50f;
	const float SwipeTime = 0.5f;
	const float TapTime = 0.5f;

	class Finger
	{
		public int id;
		public Vector2 start, last, delta;
		public float downTime, farthest;
		public bool pinched;
	}

	static readonly List<Finger> fingers = new List<Finger>();
	static Finger dragFinger, pinchA, pinchB;
	static float pinchDistance;

	/// <summary>Forgets the fingers and gestures in progress; fingers still down are ignored until they lift.</summary>
	public static void ResetAll()
	{
		fingers.Clear();
		dragFinger = pinchA = pinchB = null;
	}

	/// <summary>Drops every handler, for a fresh engine: the objects that listened are gone.</summary>
	public static void RemoveHandlers()
	{
		OnFingerDown = null;
		OnFingerMove = null;
		OnFingerUp = null;
		OnTap = null;
		OnDragBegin = null;
		OnDragMove = null;
		OnDragEnd = null;
		OnSwipe = null;
		OnPinchMove = null;
		OnPinchEnd = null;
	}

	/// <summary>Reads this frame's touches and raises the events; the player runs it on Runtime.inputUpdate.</summary>
	public static void Step()
	{
		List<Finger> lifted = new List<Finger>();
		foreach (Touch touch in Input.touches)
		{
			if (touch.phase == TouchPhase.Began) { Down(touch); continue; }
			Finger f = fingers.Find(x => x.id == touch.fingerId);
			if (f == null) continue;
			if (touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled)
			{
				Track(f, touch.position);
				lifted.Add(f);
			}
			else Move(f, touch.position);
		}
		List<Finger> held = fingers.FindAll(f => !lifted.Contains(f));
		if (held.Count >= 2) Pinch(held[0], held[1]);
		else if (held.Count == 1) Drag(held[0]);
		foreach (Finger f in lifted) Up(f);
	}

	static void Down(Touch touch)
	{
		fingers.RemoveAll(f => f.id == touch.fingerId);
		fingers.Add(new Finger { id = touch.fingerId, start = touch.position, last = touch.position, downTime = Time.time });
		if (OnFingerDown != null) OnFingerDown(touch.fingerId, touch.position);
	}

	static void Track(Finger f, Vector2 position)
	{
		f.delta = position - f.last;
		f.last = position;
		f.farthest = Mathf.Max(f.farthest, (position - f.start).magnitude);
	}

	static void Move(Finger f, Vector2 position)
	{
		Track(f, position);
		if (f.delta != Vector2.zero && OnFingerMove != null) OnFingerMove(f.id, position);
	}

	static void Pinch(Finger a, Finger b)
	{
		float distance = (a.last - b.last).magnitude;
		if (pinchA != a || pinchB != b)
		{
			if (dragFinger != null) EndDrag();
			pinchA = a;
			pinchB = b;
			a.pinched = b.pinched = true;
			pinchDistance = distance;
			return;
		}
		if (distance == pinchDistance) return;
		float delta = distance - pinchDistance;
		pinchDistance = distance;
		if (OnPinchMove != null) OnPinchMove(a.last, b.last, delta);
	}

	static void Drag(Finger f)
	{
		if (f.pinched) return;
		if (dragFinger == null)
		{
			if (f.farthest <= TapRadius) return;
			dragFinger = f;
			if (OnDragBegin != null) OnDragBegin(f.last, f.start);
			return;
		}
		if (f.delta != Vector2.zero && OnDragMove != null) OnDragMove(f.last, f.delta);
	}

	static void EndDrag()
	{
		Vector2 position = dragFinger.last;
		dragFinger = null;
		if (OnDragEnd != null) OnDragEnd(position);
	}

	static void Up(Finger f)
	{
		fingers.Remove(f);
		float heldFor = Time.time - f.downTime;
		if (OnFingerUp != null) OnFingerUp(f.id, f.last, heldFor);
		if (dragFinger == f) EndDrag();
		if (f == pinchA || f == pinchB) EndPinch();
		if (f.pinched) return;
		Vector2 travel = f.last - f.start;
		if (travel.magnitude >= SwipeDistance && heldFor <= SwipeTime)
		{
			if (OnSwipe != null) OnSwipe(f.start, Direction(travel), travel.magnitude / heldFor);
		}
		else if (f.farthest <= TapRadius && heldFor < TapTime && OnTap != null) OnTap(f.last);
	}

	static void EndPinch()
	{
		Finger a = pinchA, b = pinchB;
		pinchA = pinchB = null;
		if (OnPinchEnd != null) OnPinchEnd(a.last, b.last);
	}

	static SwipeDirection Direction(Vector2 travel)
	{
		if (Mathf.Abs(travel.x) >= Mathf.Abs(travel.y)) return travel.x > 0 ? SwipeDirection.Right : SwipeDirection.Left;
		return travel.y > 0 ? SwipeDirection.Up : SwipeDirection.Down;
	}
}
