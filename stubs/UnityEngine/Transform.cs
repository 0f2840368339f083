// Stand-in for the Unity engine (UnityEngine): Transform — the hierarchy (parent, children, paths) and local/world placement.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Transform : Component, IEnumerable
	{
		internal Transform parentT;
		internal List<Transform> children = new List<Transform>();

		public Vector3 localPosition { get; set; } = Vector3.zero;
		public Quaternion localRotation { get; set; } = Quaternion.identity;
		public Vector3 localScale { get; set; } = Vector3.one;

		public Transform parent
		{
			get { return parentT; }
			set
			{
				if (value == parentT) return;
				for (Transform t = value; t != null; t = t.parentT)
					if (t == this) return;
				Vector3 pos = position, scale = lossyScale;
				Quaternion rot = rotation;
				bool was = gameObject.activeInHierarchy;
				if (parentT != null) parentT.children.Remove(this);
				parentT = value;
				if (value != null) { value.children.Add(this); value._gameObject.tentative = false; }
				position = pos;
				rotation = rot;
				Vector3 ps = value == null ? Vector3.one : value.lossyScale;
				localScale = new Vector3(Div(scale.x, ps.x), Div(scale.y, ps.y), Div(scale.z, ps.z));
				World.ActiveChanged(gameObject, was);
			}
		}

		static float Div(float a, float b) { return b == 0f ? a : a / b; }

		public int childCount { get { return children.Count; } }

		public Transform GetChild(int index)
		{
			_gameObject.tentative = false;
			while (index >= children.Count && _gameObject.placeholder) World.MakePlaceholder("Child" + children.Count, this);
			// On a placeholder, missing children up to index have first been made, named Child0,
			// Child1 and so on, which Unity never does. Past the end on an ordinary object, the
			// list throws ArgumentOutOfRangeException rather than Unity's out-of-bounds error.
			return children[index];
		}

		public IEnumerator GetEnumerator() { return children.ToArray().GetEnumerator(); }

		public void DetachChildren()
		{
			foreach (Transform t in children.ToArray()) t.parent = null;
		}

		public Transform Find(string name)
		{
			Transform t = this;
			_gameObject.tentative = false;
			foreach (string part in name.Split('/'))
			{
				Transform next = null;
				foreach (Transform c in t.children)
					if (!c.destroyed && c.name == part) { next = c; break; }
				if (next == null)
				{
					// Only a placeholder makes a missing child here, while Unity would return
					// null. A bare name marks the new child tentative, but a path with slashes
					// does not.
					if (!gameObject.placeholder) return null;
					next = World.MakePlaceholder(part, t);
					next._gameObject.tentative = !name.Contains("/");
				}
				t = next;
			}
			return t;
		}

		public Transform FindChild(string name) { return Find(name); }

		public Vector3 position
		{
			get { return parentT == null ? localPosition : parentT.TransformPoint(localPosition); }
			set { localPosition = parentT == null ? value : parentT.InverseTransformPoint(value); }
		}

		public Quaternion rotation
		{
			get { return parentT == null ? localRotation : parentT.rotation * localRotation; }
			set { localRotation = parentT == null ? value : Quaternion.Inverse(parentT.rotation) * value; }
		}

		internal Vector3 lossyScale
		{
			get
			{
				Vector3 s = localScale;
				if (parentT == null) return s;
				Vector3 p = parentT.lossyScale;
				return new Vector3(s.x * p.x, s.y * p.y, s.z * p.z);
			}
		}

		internal Vector3 TransformPoint(Vector3 p)
		{
			Vector3 s = localScale;
			Vector3 v = localPosition + localRotation * new Vector3(p.x * s.x, p.y * s.y, p.z * s.z);
			return parentT == null ? v : parentT.TransformPoint(v);
		}

		internal Vector3 InverseTransformPoint(Vector3 p)
		{
			Vector3 v = parentT == null ? p : parentT.InverseTransformPoint(p);
			v = Quaternion.Inverse(localRotation) * (v - localPosition);
			Vector3 s = localScale;
			return new Vector3(Div(v.x, s.x), Div(v.y, s.y), Div(v.z, s.z));
		}

		public Vector3 TransformDirection(Vector3 direction) { return rotation * direction; }

		public void Translate(Vector3 translation) { position += TransformDirection(translation); }

		public void Translate(float x, float y, float z) { Translate(new Vector3(x, y, z)); }

		public void Rotate(Vector3 eulerAngles) { localRotation = localRotation * Quaternion.Euler(eulerAngles); }

		public void RotateAround(Vector3 point, Vector3 axis, float angle)
		{
			Quaternion q = Quaternion.AngleAxis(angle, axis);
			position = point + q * (position - point);
			rotation = q * rotation;
		}

		public void LookAt(Vector3 worldPosition)
		{
			Vector3 dir = (worldPosition - position).normalized;
			if (dir.magnitude == 0f) return;
			Quaternion q = Quaternion.FromToRotation(Vector3.forward, dir);
			Vector3 up = Vector3.up - dir * Vector3.Dot(Vector3.up, dir);
			if (up.magnitude > 1e-5f) q = Quaternion.FromToRotation(q * Vector3.up, up.normalized) * q;
			rotation = q;
		}
	}
}
