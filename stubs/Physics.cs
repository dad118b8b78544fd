// Stand-in for the Unity engine's 2D physics: circle and box colliders, trigger messages and the
// mouse messages of colliders. No bodies and no forces.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Collider2D : Behaviour
	{
		public Vector2 offset;
		public bool isTrigger;

		internal Vector2 Centre { get { return transform.TransformPoint(offset); } }

		internal virtual bool Contains(Vector2 point) { return false; }
		internal virtual Vector2 HalfSize { get { return Vector2.zero; } }
	}

	public class CircleCollider2D : Collider2D
	{
		public float radius = 0.5f;

		internal float WorldRadius
		{
			get { Vector3 s = transform.lossyScale; return radius * Math.Max(Math.Abs(s.x), Math.Abs(s.y)); }
		}

		internal override bool Contains(Vector2 point) { return Vector2.Distance(point, Centre) <= WorldRadius; }
		internal override Vector2 HalfSize { get { return new Vector2(WorldRadius, WorldRadius); } }
	}

	public class BoxCollider2D : Collider2D
	{
		public Vector2 size = new Vector2(1, 1);

		internal override Vector2 HalfSize
		{
			get { Vector3 s = transform.lossyScale; return new Vector2(Math.Abs(size.x * s.x) / 2f, Math.Abs(size.y * s.y) / 2f); }
		}

		internal override bool Contains(Vector2 point)
		{
			Vector2 c = Centre;
			return Math.Abs(point.x - c.x) <= HalfSize.x && Math.Abs(point.y - c.y) <= HalfSize.y;
		}
	}

	public static class Physics2D
	{
		static List<Collider2D> colliders = new List<Collider2D>();
		static HashSet<(Collider2D, Collider2D)> touching = new HashSet<(Collider2D, Collider2D)>();
		static GameObject mouseOver;
		static GameObject mousePressed;

		internal static void Add(Collider2D collider) { colliders.Add(collider); }

		internal static void Reset()
		{
			colliders = new List<Collider2D>();
			touching = new HashSet<(Collider2D, Collider2D)>();
			mouseOver = mousePressed = null;
		}

		static bool Live(Collider2D c) { return !c.destroyed && c.enabled && c.gameObject.activeInHierarchy; }

		static bool Overlap(Collider2D a, Collider2D b)
		{
			if (a is CircleCollider2D ca && b is CircleCollider2D cb) {
				return Vector2.Distance(ca.Centre, cb.Centre) <= ca.WorldRadius + cb.WorldRadius;
			}
			if (b is CircleCollider2D) { Collider2D t = a; a = b; b = t; }
			Vector2 ac = a.Centre, bc = b.Centre, bh = b.HalfSize;
			if (a is CircleCollider2D circle) {
				Vector2 nearest = new Vector2(Mathf.Clamp(ac.x, bc.x - bh.x, bc.x + bh.x), Mathf.Clamp(ac.y, bc.y - bh.y, bc.y + bh.y));
				return Vector2.Distance(nearest, ac) <= circle.WorldRadius;
			}
			Vector2 ah = a.HalfSize;
			return Math.Abs(ac.x - bc.x) <= ah.x + bh.x && Math.Abs(ac.y - bc.y) <= ah.y + bh.y;
		}

		static void SendBoth(Collider2D a, Collider2D b, string message)
		{
			if (!a.destroyed) { Message(a.gameObject, message, b); }
			if (!b.destroyed) { Message(b.gameObject, message, a); }
		}

		static void Message(GameObject go, string message, params object[] args)
		{
			foreach (Component c in go.components.ToArray()) {
				if (c is MonoBehaviour b && !b.destroyed) { Engine.Send(b, message, args); }
			}
		}

		// Pairs in contact with obj, a collider, or with a collider on obj or below it, get
		// OnTriggerExit2D at once as obj is destroyed or deactivated, while both are still alive.
		internal static void Leave(Object obj)
		{
			foreach (var pair in new List<(Collider2D, Collider2D)>(touching)) {
				if ((Within(pair.Item1, obj) || Within(pair.Item2, obj)) && touching.Remove(pair)) { SendBoth(pair.Item1, pair.Item2, "OnTriggerExit2D"); }
			}
		}

		static bool Within(Collider2D c, Object obj)
		{
			for (Transform t = c.transform; t != null; t = t.parent) {
				if (ReferenceEquals(t.gameObject, obj)) { return true; }
			}
			return ReferenceEquals(c, obj);
		}

		// Pairs that start to overlap get OnTriggerEnter2D, pairs that stop (or lose a collider)
		// OnTriggerExit2D, on every behaviour of both objects.
		internal static void Triggers()
		{
			colliders.RemoveAll(c => c.destroyed);
			var now = new HashSet<(Collider2D, Collider2D)>();
			for (int i = 0; i < colliders.Count; i++) {
				for (int j = i + 1; j < colliders.Count; j++) {
					Collider2D a = colliders[i], b = colliders[j];
					// Pairs are tested with no rigidbody on either object, unlike Unity, which
					// sends trigger messages only when one of the two has a Rigidbody2D; pairs on
					// the same object are skipped.
					if ((a.isTrigger || b.isTrigger) && a.gameObject != b.gameObject && Live(a) && Live(b) && Overlap(a, b)) { now.Add((a, b)); }
				}
			}
			foreach (var pair in touching) {
				if (!now.Contains(pair)) { SendBoth(pair.Item1, pair.Item2, "OnTriggerExit2D"); }
			}
			var before = touching;
			touching = now;
			// No OnTriggerStay2D is sent for pairs that stay in contact, unlike Unity, which sends
			// it at each physics step.
			foreach (var pair in now) {
				if (!before.Contains(pair)) { SendBoth(pair.Item1, pair.Item2, "OnTriggerEnter2D"); }
			}
		}

		// The collider under the mouse nearest the camera (smallest z; the older one on a tie).
		static GameObject Hit()
		{
			Camera camera = Camera.main;
			if (camera == null) { return null; }
			Vector2 point = camera.ScreenToWorldPoint(Input.mousePosition);
			Collider2D best = null;
			foreach (Collider2D c in colliders) {
				if (Live(c) && c.Contains(point) && (best == null || c.transform.position.z < best.transform.position.z)) { best = c; }
			}
			return best == null ? null : best.gameObject;
		}

		/// <summary>
		/// Only OnMouseEnter, OnMouseExit, OnMouseDown and OnMouseUp are sent, unlike Unity, which
		/// also sends OnMouseOver each frame over a collider, OnMouseDrag while held and
		/// OnMouseUpAsButton on release over the pressed object.
		/// </summary>
		internal static void MouseEvents()
		{
			GameObject hit = Hit();
			if (hit != mouseOver) {
				if (mouseOver != null) { Message(mouseOver, "OnMouseExit"); }
				if (hit != null) { Message(hit, "OnMouseEnter"); }
				mouseOver = hit;
			}
			if (Input.GetMouseButtonDown(0) && hit != null) {
				mousePressed = hit;
				Message(hit, "OnMouseDown");
			}
			if (Input.GetMouseButtonUp(0) && mousePressed != null) {
				GameObject pressed = mousePressed;
				mousePressed = null;
				Message(pressed, "OnMouseUp");
			}
		}
	}
}
