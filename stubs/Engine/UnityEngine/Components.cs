// Stand-in for the Unity engine's built-in components and art assets (UnityEngine): renderers, camera, colliders,
// 2D gravity on bodies that rest on the colliders below them, audio, animator, particles, and blank textures,
// sprites, clips, fonts and materials (nothing is drawn or played; an animator's clips only keep time and send
// their events).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class TextAsset : Object
	{
		[SerializeField] internal string mText = "";
		[SerializeField] internal byte[] mBytes;
		public string text { get { return mText; } }
		public byte[] bytes { get { return mBytes ?? System.Text.Encoding.UTF8.GetBytes(mText); } }
	}

	public class Texture : Object
	{
		[SerializeField] int mWidth = 64, mHeight = 64;
		public virtual int width { get { return mWidth; } set { mWidth = value; } }
		public virtual int height { get { return mHeight; } set { mHeight = value; } }
	}
	public enum TextureFormat { Alpha8 = 1, ARGB4444 = 2, RGB24 = 3, RGBA32 = 4, ARGB32 = 5 }

	public sealed class Texture2D : Texture
	{
		public Texture2D() { }
		public Texture2D(int width, int height) { this.width = width; this.height = height; }
		public Texture2D(int width, int height, TextureFormat format, bool mipmap) : this(width, height) { }
		public void Apply() { }
	}

	public sealed class Sprite : Object
	{
		[SerializeField] Texture2D mTexture;
		[SerializeField] Rect mRect = new Rect(0f, 0f, 64f, 64f);
		[SerializeField] Vector2 mPivot = new Vector2(0.5f, 0.5f);
		public Sprite() { }
		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
		{
			return new Sprite { mTexture = texture, mRect = rect, mPivot = pivot, name = texture != null ? texture.name : "" };
		}
		public Texture2D texture { get { return mTexture; } }
		public Rect rect { get { return mRect; } }
		public Rect textureRect { get { return mRect; } }
		public Vector2 pivot { get { return mPivot; } }
		public Bounds bounds { get { return new Bounds(Vector3.zero, new Vector3(mRect.width / 100f, mRect.height / 100f, 0f)); } }
	}

	public sealed class AudioClip : Object
	{
		[SerializeField] float mLength;
		public float length { get { return mLength; } }
	}

	public sealed class Font : Object
	{
		public Material material { get; set; }
		public void RequestCharactersInTexture(string characters) { }
		public void RequestCharactersInTexture(string characters, int size) { }
		public void RequestCharactersInTexture(string characters, int size, FontStyle style) { }
	}
	public enum FontStyle { Normal = 0, Bold = 1, Italic = 2, BoldAndItalic = 3 }

	public class Shader : Object
	{
		public static Shader Find(string name) { return new Shader { name = name }; }
	}

	public class Material : Object
	{
		[SerializeField] Color mColor = Color.white;
		public Material() { }
		public Material(Shader shader) { this.shader = shader; }
		public Material(Material source) { mColor = source.mColor; shader = source.shader; mainTexture = source.mainTexture; }
		public Color color { get { return mColor; } set { mColor = value; } }
		public Shader shader { get; set; }
		public Texture mainTexture { get; set; }
	}

	public class Renderer : Component
	{
		[SerializeField] Material mMaterial;
		[SerializeField] int mSortingLayerID, mSortingOrder;
		[SerializeField] bool mEnabled = true;
		public bool enabled { get { return mEnabled; } set { mEnabled = value; } }
		public Material material { get { return mMaterial ?? (mMaterial = new Material()); } set { mMaterial = value; } }
		public int sortingLayerID { get { return mSortingLayerID; } set { mSortingLayerID = value; } }
		public int sortingOrder { get { return mSortingOrder; } set { mSortingOrder = value; } }
	}

	public sealed class SpriteRenderer : Renderer
	{
		[SerializeField] Sprite mSprite;
		[SerializeField] Color mColor = Color.white;
		public Sprite sprite { get { return mSprite; } set { mSprite = value; } }
		public Color color { get { return mColor; } set { mColor = value; } }
	}

	public sealed class LineRenderer : Renderer
	{
		[SerializeField] Vector3[] mPositions = new Vector3[2];
		public void SetPosition(int index, Vector3 position)
		{
			if (index >= mPositions.Length) Array.Resize(ref mPositions, index + 1);
			mPositions[index] = position;
		}
	}

	public class MeshRenderer : Renderer { }

	public sealed class ParticleSystem : Component
	{
		[SerializeField] float mStartLifetime = 1f, mStartSize = 1f, mDuration = 1f;
		[SerializeField] bool mLoop;
		bool mPlaying;
		public float startLifetime { get { return mStartLifetime; } set { mStartLifetime = value; } }
		public float startSize { get { return mStartSize; } set { mStartSize = value; } }
		public float duration { get { return mDuration; } }
		public bool loop { get { return mLoop; } set { mLoop = value; } }
		public bool isPlaying { get { return mPlaying; } }
		public void Play() { mPlaying = true; }
		public void Play(bool withChildren) { mPlaying = true; }
		public void Stop() { mPlaying = false; }
		public void Stop(bool withChildren) { mPlaying = false; }
		public void Clear() { }
	}

	public sealed class Camera : Behaviour
	{
		[SerializeField] float mOrthographicSize = 5f;
		public static Camera main
		{
			get
			{
				GameObject go = GameObject.FindGameObjectWithTag("MainCamera");
				return go != null ? go.GetComponent<Camera>() : null;
			}
		}
		public static Camera current { get { return main; } }
		public float depth { get; set; }
		public float aspect { get { return (float)Screen.width / Screen.height; } }
		public Rect rect { get; set; } = new Rect(0f, 0f, 1f, 1f);

		// Orthographic mapping between screen pixels and the world around the camera.
		public Vector3 ScreenToViewportPoint(Vector3 p) { return new Vector3(p.x / Screen.width, p.y / Screen.height, p.z); }
		public Vector3 ViewportToScreenPoint(Vector3 p) { return new Vector3(p.x * Screen.width, p.y * Screen.height, p.z); }
		public Vector3 ViewportToWorldPoint(Vector3 p)
		{
			Vector3 c = transform.position;
			return new Vector3(c.x + (p.x - 0.5f) * 2f * mOrthographicSize * aspect, c.y + (p.y - 0.5f) * 2f * mOrthographicSize, c.z + p.z);
		}
		public Vector3 WorldToViewportPoint(Vector3 w)
		{
			Vector3 c = transform.position;
			return new Vector3((w.x - c.x) / (2f * mOrthographicSize * aspect) + 0.5f, (w.y - c.y) / (2f * mOrthographicSize) + 0.5f, w.z - c.z);
		}
		public Vector3 ScreenToWorldPoint(Vector3 p) { return ViewportToWorldPoint(ScreenToViewportPoint(p)); }
	}

	public class Collider : Component
	{
		[SerializeField] bool mEnabled = true;
		public bool enabled { get { return mEnabled; } set { mEnabled = value; } }
		public bool isTrigger { get; set; }
	}

	public sealed class BoxCollider : Collider
	{
		[SerializeField] Vector3 mSize = Vector3.one, mCenter;
		public Vector3 size { get { return mSize; } set { mSize = value; } }
		public Vector3 center { get { return mCenter; } set { mCenter = value; } }
	}

	// A 2D collider's bounds are the axis-aligned box of its size (scaled with its object) around the object.
	public class Collider2D : Behaviour
	{
		public bool isTrigger { get; set; }
		internal virtual Vector2 Size { get { return Vector2.zero; } }
		public Bounds bounds { get { return new Bounds(transform.position, Vector3.Scale(transform.lossyScale, Size)); } }
	}
	public sealed class BoxCollider2D : Collider2D
	{
		[SerializeField] Vector2 mSize = Vector2.one;
		public Vector2 size { get { return mSize; } set { mSize = value; } }
		internal override Vector2 Size { get { return mSize; } }
	}
	public sealed class CircleCollider2D : Collider2D
	{
		public float radius { get; set; } = 0.5f;
		internal override Vector2 Size { get { return new Vector2(radius * 2f, radius * 2f); } }
	}

	public sealed class Rigidbody2D : Component
	{
		[SerializeField] Vector2 mVelocity;
		[SerializeField] float mGravityScale = 1f;
		public Vector2 velocity { get { return mVelocity; } set { mVelocity = value; } }
		public float gravityScale { get { return mGravityScale; } set { mGravityScale = value; } }
	}

	public static class Physics2D
	{
		public static Vector2 gravity { get; set; } = new Vector2(0f, -9.81f);

		// One step of dt seconds: every body in the scene gains gravity times its gravityScale and moves by its
		// velocity; a body with a collider stops, at velocity 0, on top of a collider below it that it reaches
		// (lowest bodies move first, so a stack settles in one step). Colliders without a body stay where they are.
		internal static void Simulate(float dt)
		{
			const float skin = 0.001f;
			List<Collider2D> colliders = new List<Collider2D>();
			List<Rigidbody2D> bodies = new List<Rigidbody2D>();
			foreach (GameObject go in Scene.AllInScene())
				if (go.activeInHierarchy)
					foreach (Component c in go.mComponents)
					{
						if (c is Collider2D col && col.mEnabled && !col.isTrigger) colliders.Add(col);
						else if (c is Rigidbody2D body) bodies.Add(body);
					}
			bodies.Sort((a, b) => a.transform.position.y.CompareTo(b.transform.position.y));
			foreach (Rigidbody2D body in bodies)
			{
				body.velocity += gravity * body.gravityScale * dt;
				Vector3 p = body.transform.position + (Vector3)(body.velocity * dt);
				Collider2D own = colliders.Find(c => c.gameObject == body.gameObject);
				if (own != null)
				{
					Bounds b = own.bounds;
					foreach (Collider2D other in colliders)
					{
						Bounds o = other.bounds;
						if (other.gameObject == body.gameObject || o.max.x <= b.min.x + skin || o.min.x >= b.max.x - skin || o.max.y > b.min.y + skin) continue;
						if (p.y - b.extents.y < o.max.y) { p.y = o.max.y + b.extents.y; body.velocity = Vector2.zero; }
					}
				}
				body.transform.position = p;
			}
		}
	}

	public sealed class AudioSource : Behaviour
	{
		[SerializeField] AudioClip mClip;
		[SerializeField] bool mLoop, mMute;
		[SerializeField] float mVolume = 1f;
		float mTime;
		bool mPlaying;
		public AudioClip clip { get { return mClip; } set { mClip = value; } }
		public bool loop { get { return mLoop; } set { mLoop = value; } }
		public bool mute { get { return mMute; } set { mMute = value; } }
		public float volume { get { return mVolume; } set { mVolume = Mathf.Clamp01(value); } }
		public float time { get { return mTime; } set { mTime = value; } }
		public bool isPlaying { get { return mPlaying; } }
		public void Play() { mPlaying = mClip != null; mTime = 0f; }
		public void Play(ulong delay) { Play(); }
		public void PlayOneShot(AudioClip clip) { }
		public void PlayOneShot(AudioClip clip, float volumeScale) { }
		public void Stop() { mPlaying = false; }
		public void Pause() { mPlaying = false; }
	}

	public struct AnimatorStateInfo
	{
		internal string mName;
		public bool IsName(string name) { return mName == name; }
		public float length { get { return 1f; } }
	}

	// Keeps the parameter values; with no animation clips, the current state is the last trigger fired.
	public sealed class Animator : Behaviour
	{
		readonly Dictionary<string, object> mParams = new Dictionary<string, object>();
		string mState = "";
		float mStateTime;
		// Seconds of the current state's clip already played (-1: none yet) and a count of state changes.
		float mPlayed = -1f;
		int mStateChanges;
		[SerializeField] RuntimeAnimatorController mController;
		public float speed { get; set; } = 1f;
		public RuntimeAnimatorController runtimeAnimatorController { get { return mController; } set { mController = value; } }
		public bool GetBool(string name) { return mParams.TryGetValue(name, out object v) && v is bool b && b; }
		public void SetBool(string name, bool value) { mParams[name] = value; }
		public void SetInteger(string name, int value) { mParams[name] = value; }
		public float GetFloat(string name) { return mParams.TryGetValue(name, out object v) && v is float f ? f : 0f; }
		public void SetFloat(string name, float value) { mParams[name] = value; }
		public void SetTrigger(string name) { Play(name); }
		public void Play(string stateName) { mState = stateName; mStateTime = Time.time; mPlayed = -1f; mStateChanges++; }
		public void Play(string stateName, int layer) { Play(stateName); }
		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
		{
			return new AnimatorStateInfo { mName = mState };
		}

		// Plays the clip of the current state (the controller's clip of that name): its events whose time
		// has come are sent to this object; at the clip's end the default state ("") follows.
		internal void Tick()
		{
			AnimationClip clip = mController != null ? mController.Find(mState) : null;
			if (clip == null) return;
			int changes = mStateChanges;
			float from = mPlayed;
			mPlayed = (Time.time - mStateTime) * speed;
			foreach (AnimationEvent e in clip.events)
			{
				if (e.time > from && e.time <= mPlayed) gameObject.SendMessage(e.functionName, SendMessageOptions.DontRequireReceiver);
				if (changes != mStateChanges || mDestroyed) return;
			}
			if (mPlayed >= clip.length) { mState = ""; mPlayed = -1f; }
		}
	}
	// The animator's clips by state name. A view gives them as { "<state>": { "length": s, "events": { "<function>": s } } }.
	public class RuntimeAnimatorController : Object
	{
		public AnimationClip[] animationClips = new AnimationClip[0];
		internal AnimationClip Find(string state) { return Array.Find(animationClips, c => c.name == state); }
		public static object FromView(Newtonsoft.Json.Linq.JToken value, GameObject owner)
		{
			if (!(value is Newtonsoft.Json.Linq.JObject states)) return null;
			List<AnimationClip> clips = new List<AnimationClip>();
			foreach (Newtonsoft.Json.Linq.JProperty state in states.Properties())
			{
				AnimationClip clip = new AnimationClip();
				clip.name = state.Name;
				clip.length = (float?)state.Value["length"] ?? 0f;
				List<AnimationEvent> events = new List<AnimationEvent>();
				if (state.Value["events"] is Newtonsoft.Json.Linq.JObject list)
					foreach (Newtonsoft.Json.Linq.JProperty e in list.Properties())
						events.Add(new AnimationEvent { functionName = e.Name, time = (float)e.Value });
				events.Sort((a, b) => a.time.CompareTo(b.time));
				clip.events = events.ToArray();
				clips.Add(clip);
			}
			return new RuntimeAnimatorController { animationClips = clips.ToArray() };
		}
	}
	public class AnimationClip : Object
	{
		public float length;
		public AnimationEvent[] events = new AnimationEvent[0];
	}
	public sealed class AnimationEvent
	{
		public float time;
		public string functionName = "";
	}

	public sealed class Animation : Behaviour
	{
		public bool isPlaying { get { return false; } }
		public bool Play() { return true; }
		public bool Play(string animation) { return true; }
		public void Stop() { }
	}
}
