// Stand-in for Unity's Component, Transform, Behaviour and MonoBehaviour (engine not rebuilt): TRS hierarchy, coroutines, Invoke, messages.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }
		public Transform transform => gameObject?.transform;
		internal override string GetName() => gameObject != null ? gameObject.name : base.GetName();
		internal override void SetName(string v) { if (gameObject != null) gameObject.name = v; else base.SetName(v); }
		public string tag => gameObject.tag;
		public bool active { get => gameObject.active; set => gameObject.active = value; }
		public Renderer renderer => gameObject.renderer;
		public Collider collider => gameObject.collider;
		public Rigidbody rigidbody => gameObject.rigidbody;
		public Camera camera => gameObject.camera;
		public AudioSource audio => gameObject.audio;
		public GUIText guiText => GetComponent<GUIText>();
		public Component GetComponent(Type t) => gameObject.GetComponent(t);
		public T GetComponent<T>() => gameObject.GetComponent<T>();
		public T[] GetComponentsInChildren<T>(bool includeInactive = false) => gameObject.GetComponentsInChildren<T>(includeInactive);
		public void SendMessage(string m, object v = null) => gameObject.SendMessage(m, v);
	}

	public class Transform : Component, IEnumerable
	{
		internal Transform parentT;
		internal readonly List<Transform> children = new List<Transform>();
		public Vector3 localPosition { get; set; }
		public Quaternion localRotation { get; set; } = Quaternion.identity;
		public Vector3 localScale { get; set; } = Vector3.one;

		internal IEnumerable<Transform> SelfAndDescendants() { yield return this; foreach (Transform c in children.ToArray()) foreach (Transform d in c.SelfAndDescendants()) yield return d; }
		/// <summary>
		/// Enumerates a copy of the child list, so reparenting or destroying children inside a
		/// foreach still visits every original child; Unity's Transform enumerator walks the live
		/// hierarchy by index, so moving a child out there makes the loop skip the next one.
		/// </summary>
		public IEnumerator GetEnumerator() => children.ToList().GetEnumerator();
		public int childCount => children.Count;
		public Transform GetChild(int i) => children[i];
		public Transform root { get { Transform t = this; while (t.parentT != null) t = t.parentT; return t; } }
		public Transform parent { get => parentT; set => Reparent(value); }
		// Keeps the world position, rotation and scale.
		void Reparent(Transform p)
		{
			Vector3 pos = position, scale = lossyScale; Quaternion rot = rotation;
			parentT?.children.Remove(this);
			parentT = p;
			p?.children.Add(this);
			position = pos; rotation = rot;
			Vector3 ps = p == null ? Vector3.one : p.lossyScale;
			localScale = new Vector3(ps.x == 0 ? scale.x : scale.x / ps.x, ps.y == 0 ? scale.y : scale.y / ps.y, ps.z == 0 ? scale.z : scale.z / ps.z);
			if (p != null && p.gameObject.asset != gameObject.asset) foreach (Transform t in SelfAndDescendants()) t.gameObject.asset = p.gameObject.asset;
			Engine.RefreshTree(gameObject);
		}
		public Transform Find(string path)
		{
			Transform t = this;
			foreach (string s in path.Split('/')) { t = t.children.FirstOrDefault(c => c.name == s); if (t == null) return null; }
			return t;
		}
		public Transform FindChild(string path) => Find(path);

		public Vector3 position
		{
			get => parentT == null ? localPosition : parentT.TransformPoint(localPosition);
			set => localPosition = parentT == null ? value : parentT.InverseTransformPoint(value);
		}
		public Quaternion rotation
		{
			get => parentT == null ? localRotation : parentT.rotation * localRotation;
			set => localRotation = parentT == null ? value : Quaternion.Inverse(parentT.rotation) * value;
		}
		public Vector3 eulerAngles => rotation.eulerAngles;
		public Vector3 localEulerAngles => localRotation.eulerAngles;
		public Vector3 lossyScale => parentT == null ? localScale : Vector3.Scale(parentT.lossyScale, localScale);
		public Vector3 forward => rotation * Vector3.forward;
		public Vector3 right => rotation * Vector3.right;
		public Vector3 up => rotation * Vector3.up;

		public Vector3 TransformPoint(Vector3 p)
		{
			Vector3 w = localPosition + localRotation * Vector3.Scale(localScale, p);
			return parentT == null ? w : parentT.TransformPoint(w);
		}
		public Vector3 InverseTransformPoint(Vector3 p)
		{
			if (parentT != null) p = parentT.InverseTransformPoint(p);
			Vector3 v = Quaternion.Inverse(localRotation) * (p - localPosition);
			return new Vector3(localScale.x == 0 ? 0 : v.x / localScale.x, localScale.y == 0 ? 0 : v.y / localScale.y, localScale.z == 0 ? 0 : v.z / localScale.z);
		}

		public void Rotate(Vector3 euler) => localRotation = localRotation * Quaternion.Euler(euler);
		public void RotateAround(Vector3 point, Vector3 axis, float angle)
		{
			Quaternion q = Quaternion.AngleAxis(angle, axis);
			position = point + q * (position - point);
			rotation = q * rotation;
		}
	}

	public class Behaviour : Component
	{
		internal bool enabledSelf = true, awoken, onEnabled, started;
		public bool enabled
		{
			get => enabledSelf;
			set { if (enabledSelf == value) return; enabledSelf = value; if (gameObject != null) Engine.Refresh(gameObject, this); }
		}
	}

	public class MonoBehaviour : Behaviour
	{
		public Coroutine StartCoroutine(IEnumerator routine) => Engine.StartCoroutine(this, routine);
		public Coroutine StartCoroutine_Auto(IEnumerator routine) => StartCoroutine(routine);
		public void StopAllCoroutines() => Engine.StopCoroutines(this);
		public void Invoke(string method, float time) => Engine.AddInvoke(this, method, time, -1);
		public void InvokeRepeating(string method, float time, float rate) => Engine.AddInvoke(this, method, time, rate);
		public void CancelInvoke() => Engine.CancelInvoke(this, null);
		public void CancelInvoke(string method) => Engine.CancelInvoke(this, method);
		public static void print(object o) => Debug.Log(o);
	}

	public sealed class Coroutine
	{
		internal MonoBehaviour owner;
		internal IEnumerator routine;
		internal bool done, endOfFrame; // endOfFrame: runs after OnGUI, else after Update
		internal Func<bool> ready;
	}
	public sealed class WaitForSeconds { internal float seconds; public WaitForSeconds(float seconds) { this.seconds = seconds; } }
	public sealed class WaitForEndOfFrame { }
	// Only Resources.UnloadUnusedAssets makes one: done at once.
	public class AsyncOperation
	{
		public bool isDone => true;
	}
}
