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
		public string tag { get => gameObject.tag; set => gameObject.tag = value; }
		public bool active { get => gameObject.active; set => gameObject.active = value; }
		public bool CompareTag(string t) => gameObject.tag == t;
		public Renderer renderer => gameObject.renderer;
		public Collider collider => gameObject.collider;
		public Rigidbody rigidbody => gameObject.rigidbody;
		public Camera camera => gameObject.camera;
		public AudioSource audio => gameObject.audio;
		public Light light => gameObject.light;
		public GUIText guiText => gameObject.guiText;
		public ParticleSystem particleSystem => gameObject.particleSystem;
		public Component GetComponent(Type t) => gameObject.GetComponent(t);
		public T GetComponent<T>() => gameObject.GetComponent<T>();
		public Component GetComponent(string t) => gameObject.GetComponent(t);
		public Component[] GetComponents(Type t) => gameObject.GetComponents(t);
		public T[] GetComponents<T>() => gameObject.GetComponents<T>();
		public Component[] GetComponentsInChildren(Type t) => gameObject.GetComponentsInChildren(t, false);
		public Component[] GetComponentsInChildren(Type t, bool includeInactive) => gameObject.GetComponentsInChildren(t, includeInactive);
		public T[] GetComponentsInChildren<T>() => gameObject.GetComponentsInChildren<T>(false);
		public T[] GetComponentsInChildren<T>(bool includeInactive) => gameObject.GetComponentsInChildren<T>(includeInactive);
		public void SendMessage(string m) => gameObject.SendMessage(m);
		public void SendMessage(string m, object v) => gameObject.SendMessage(m, v);
		public void SendMessage(string m, SendMessageOptions o) => gameObject.SendMessage(m, o);
		public void SendMessage(string m, object v, SendMessageOptions o) => gameObject.SendMessage(m, v, o);
		public void BroadcastMessage(string m) => gameObject.BroadcastMessage(m);
		public void BroadcastMessage(string m, object v) => gameObject.BroadcastMessage(m, v);
		public void BroadcastMessage(string m, SendMessageOptions o) => gameObject.BroadcastMessage(m, o);
		public void BroadcastMessage(string m, object v, SendMessageOptions o) => gameObject.BroadcastMessage(m, v, o);
		public void SendMessageUpwards(string m) => gameObject.SendMessageUpwards(m);
		public void SendMessageUpwards(string m, object v) => gameObject.SendMessageUpwards(m, v);
		public void SendMessageUpwards(string m, object v, SendMessageOptions o) => gameObject.SendMessageUpwards(m, v, o);
	}

	public enum Space { World, Self }

	public class Transform : Component, IEnumerable
	{
		internal Transform parentT;
		internal readonly List<Transform> children = new List<Transform>();
		public Vector3 localPosition { get; set; }
		public Quaternion localRotation { get; set; } = Quaternion.identity;
		public Vector3 localScale { get; set; } = Vector3.one;

		internal IEnumerable<Transform> SelfAndDescendants() { yield return this; foreach (Transform c in children.ToArray()) foreach (Transform d in c.SelfAndDescendants()) yield return d; }
		public IEnumerator GetEnumerator() => children.ToList().GetEnumerator();
		public int childCount => children.Count;
		public Transform GetChild(int i) => children[i];
		public Transform root { get { Transform t = this; while (t.parentT != null) t = t.parentT; return t; } }
		public Transform parent { get => parentT; set => SetParent(value, true); }
		public void SetParent(Transform p) => SetParent(p, true);
		public void SetParent(Transform p, bool worldPositionStays)
		{
			Vector3 pos = position, scale = lossyScale; Quaternion rot = rotation;
			parentT?.children.Remove(this);
			parentT = p;
			p?.children.Add(this);
			if (worldPositionStays)
			{
				position = pos; rotation = rot;
				Vector3 ps = p == null ? Vector3.one : p.lossyScale;
				localScale = new Vector3(ps.x == 0 ? scale.x : scale.x / ps.x, ps.y == 0 ? scale.y : scale.y / ps.y, ps.z == 0 ? scale.z : scale.z / ps.z);
			}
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
		public Vector3 eulerAngles { get => rotation.eulerAngles; set => rotation = Quaternion.Euler(value); }
		public Vector3 localEulerAngles { get => localRotation.eulerAngles; set => localRotation = Quaternion.Euler(value); }
		public Vector3 lossyScale => parentT == null ? localScale : Vector3.Scale(parentT.lossyScale, localScale);
		public Vector3 forward { get => rotation * Vector3.forward; set => rotation = Quaternion.LookRotation(value); }
		public Vector3 right { get => rotation * Vector3.right; set => rotation = Quaternion.FromToRotation(Vector3.right, value); }
		public Vector3 up { get => rotation * Vector3.up; set => rotation = Quaternion.FromToRotation(Vector3.up, value); }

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
		public Vector3 TransformDirection(Vector3 d) => rotation * d;

		public void Rotate(Vector3 euler) => Rotate(euler, Space.Self);
		public void Rotate(Vector3 euler, Space s)
		{
			Quaternion q = Quaternion.Euler(euler);
			if (s == Space.Self) localRotation = localRotation * q; else rotation = q * rotation;
		}
		public void Rotate(float x, float y, float z) => Rotate(new Vector3(x, y, z), Space.Self);
		public void Rotate(float x, float y, float z, Space s) => Rotate(new Vector3(x, y, z), s);
		public void Rotate(Vector3 axis, float angle) => Rotate(axis, angle, Space.Self);
		public void Rotate(Vector3 axis, float angle, Space s)
		{
			if (s == Space.Self) localRotation = localRotation * Quaternion.AngleAxis(angle, axis); else rotation = Quaternion.AngleAxis(angle, axis) * rotation;
		}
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
		public Coroutine StartCoroutine(IEnumerator routine) => Engine.StartCoroutine(this, routine, null);
		public Coroutine StartCoroutine_Auto(IEnumerator routine) => StartCoroutine(routine);
		public Coroutine StartCoroutine(string method) => StartCoroutine(method, null);
		public Coroutine StartCoroutine(string method, object value)
		{
			object r = Engine.Call(this, method, value, true);
			return r is IEnumerator e ? Engine.StartCoroutine(this, e, method) : null;
		}
		public void StopCoroutine(string method) => Engine.StopCoroutines(this, method);
		public void StopCoroutine(IEnumerator routine) => Engine.StopCoroutines(this, routine);
		public void StopCoroutine(Coroutine routine) => Engine.StopCoroutines(this, routine);
		public void StopAllCoroutines() => Engine.StopCoroutines(this, null);
		public void Invoke(string method, float time) => Engine.AddInvoke(this, method, time, -1);
		public void InvokeRepeating(string method, float time, float rate) => Engine.AddInvoke(this, method, time, rate);
		public void CancelInvoke() => Engine.CancelInvoke(this, null);
		public void CancelInvoke(string method) => Engine.CancelInvoke(this, method);
		public bool IsInvoking() => Engine.IsInvoking(this, null);
		public bool IsInvoking(string method) => Engine.IsInvoking(this, method);
		public static void print(object o) => Debug.Log(o);
	}

	public class YieldInstruction { }
	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour owner;
		internal string method;
		internal IEnumerator routine;
		internal bool done;
		internal Func<bool> ready;
		internal Coroutine waitingOn;
		internal int phase; // 0 update, 1 fixed, 2 end of frame
	}
	public sealed class WaitForSeconds : YieldInstruction { internal float seconds; public WaitForSeconds(float seconds) { this.seconds = seconds; } }
	public sealed class WaitForEndOfFrame : YieldInstruction { }
	public sealed class WaitForFixedUpdate : YieldInstruction { }
	public class AsyncOperation : YieldInstruction
	{
		public bool isDone { get; internal set; }
	}
}
