// Stand-in for Unity's animation, audio, texture, gizmo and legacy particle types (UnityEngine).
// Written from this project's scripts, not from Unity's code: nothing is drawn or heard, but
// clips keep time, textures keep pixels and particles move.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum WrapMode
	{
		Default = 0,
		Once = 1,
		Loop = 2,
		PingPong = 4,
		ClampForever = 8
	}

	public class AnimationClip : Object
	{
		public float length = 1f;
	}

	public class AnimationState
	{
		public AnimationClip clip;
		public string name;
	}

	public sealed class Animation : Behaviour
	{
		Dictionary<string, AnimationState> states = new Dictionary<string, AnimationState>();
		string current;
		double startedAt;
		bool looping;

		public WrapMode wrapMode = WrapMode.Default;

		public AnimationState this[string name]
		{
			get
			{
				AnimationState state;
				return states.TryGetValue(name, out state) ? state : null;
			}
		}

		public void AddClip(AnimationClip clip, string newName)
		{
			states[newName] = new AnimationState { clip = clip, name = newName };
		}

		// A clip that does not loop stops playing once its length has passed.
		public bool Play(string animation)
		{
			if (!states.ContainsKey(animation))
			{
				Debug.Log("The animation state " + animation + " could not be played because it couldn't be found!");
				return false;
			}
			current = animation;
			startedAt = Host.now;
			looping = wrapMode == WrapMode.Loop || wrapMode == WrapMode.PingPong || wrapMode == WrapMode.ClampForever;
			return true;
		}

		public void Stop()
		{
			current = null;
		}

		public void Stop(string name)
		{
			if (current == name)
				current = null;
		}

		public bool IsPlaying(string name)
		{
			return current == name && isPlaying;
		}

		public bool isPlaying
		{
			get { return current != null && (looping || Host.now - startedAt < states[current].clip.length - 1e-6); }
		}
	}

	public class Animator : Behaviour
	{
		// The triggers fired, in order, for the host to read.
		public readonly List<string> triggers = new List<string>();

		public void SetTrigger(string name)
		{
			triggers.Add(name);
		}
	}

	public sealed class AudioClip : Object
	{
		public float length { get; private set; }

		public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
		{
			return new AudioClip { name = name, length = lengthSamples / (float)frequency };
		}
	}

	public sealed class AudioSource : Behaviour
	{
		bool playing;
		double startedAt;
		double? pausedAfter;

		public AudioClip clip;
		public bool loop;
		public float volume = 1f;

		// A clip that does not loop stops playing once its length has passed.
		public bool isPlaying
		{
			get { return playing && clip != null && (loop || Host.now - startedAt < clip.length - 1e-6); }
		}

		// A paused source goes on from where it was paused; a stopped one starts over.
		public void Play()
		{
			playing = true;
			startedAt = Host.now - (pausedAfter ?? 0);
			pausedAfter = null;
		}

		public void Stop()
		{
			playing = false;
			pausedAfter = null;
		}

		public void Pause()
		{
			if (isPlaying)
				pausedAfter = Host.now - startedAt;
			playing = false;
		}
	}

	public enum TextureFormat
	{
		RGB24 = 3,
		RGBA32 = 4
	}

	public enum TextureWrapMode
	{
		Repeat,
		Clamp
	}

	public enum FilterMode
	{
		Point,
		Bilinear
	}

	public class Texture2D : Object
	{
		readonly Color[] pixels;

		public TextureWrapMode wrapMode;
		public FilterMode filterMode = FilterMode.Bilinear;

		public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, false)
		{
		}

		public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain)
		{
			this.width = width;
			this.height = height;
			pixels = new Color[width * height];
			for (int i = 0; i < pixels.Length; i++)
				pixels[i] = new Color(1f, 1f, 1f, 1f);
		}

		public int width { get; private set; }

		public int height { get; private set; }

		public void SetPixel(int x, int y, Color color)
		{
			if (x >= 0 && y >= 0 && x < width && y < height)
				pixels[y * width + x] = color;
		}

		public Color GetPixel(int x, int y)
		{
			return pixels[Math.Clamp(y, 0, height - 1) * width + Math.Clamp(x, 0, width - 1)];
		}

		// u and v run 0..1 across the texture; outside it the edge pixels are used.
		public Color GetPixelBilinear(float u, float v)
		{
			float x = u * width - 0.5f, y = v * height - 0.5f;
			int x0 = (int)Math.Floor(x), y0 = (int)Math.Floor(y);
			float fx = x - x0, fy = y - y0;
			Color bottom = Mix(GetPixel(x0, y0), GetPixel(x0 + 1, y0), fx);
			Color top = Mix(GetPixel(x0, y0 + 1), GetPixel(x0 + 1, y0 + 1), fx);
			return Mix(bottom, top, fy);
		}

		static Color Mix(Color a, Color b, float t)
		{
			return new Color(a.r + (b.r - a.r) * t, a.g + (b.g - a.g) * t, a.b + (b.b - a.b) * t, a.a + (b.a - a.a) * t);
		}

		public void Apply()
		{
		}
	}

	// The editor's gizmo drawing, recorded for the host instead of drawn.
	public static class Gizmos
	{
		public sealed class Drawing
		{
			public string kind;
			public Color color;
			public Vector3 from;
			public Vector3 to;
			public float radius;
		}

		public static readonly List<Drawing> drawn = new List<Drawing>();
		public static Color color = Color.white;
		public static Matrix4x4 matrix = Matrix4x4.identity;

		public static void DrawLine(Vector3 from, Vector3 to)
		{
			drawn.Add(new Drawing { kind = "line", color = color, from = matrix.MultiplyPoint3x4(from), to = matrix.MultiplyPoint3x4(to) });
		}

		public static void DrawCube(Vector3 center, Vector3 size)
		{
			drawn.Add(new Drawing { kind = "cube", color = color, from = matrix.MultiplyPoint3x4(center), to = size });
		}

		public static void DrawSphere(Vector3 center, float radius)
		{
			drawn.Add(new Drawing { kind = "sphere", color = color, from = matrix.MultiplyPoint3x4(center), radius = radius });
		}
	}

	public struct Particle
	{
		public Vector3 position;
		public Vector3 velocity;
		public float energy;
		public float startEnergy;
		internal float emitMargin;
	}

	// The legacy emitter: Emit adds particles at the emitter; each frame step moves them by their
	// velocity, takes the frame time off their energy and drops the spent ones.
	public class ParticleEmitter : Component
	{
		// A new particle's energy stays this much above its startEnergy until its first step.
		const float newMargin = 0.001f;
		List<Particle> live = new List<Particle>();

		public bool emit = true;
		public float minEmission = 10f;
		public float maxEmission = 10f;
		public float minEnergy = 3f;
		public float maxEnergy = 3f;

		public Particle[] particles
		{
			get { return live.ToArray(); }
			set { live = new List<Particle>(value); }
		}

		public void Emit(int count)
		{
			for (int i = 0; i < count; i++)
			{
				float energy = Random.Range(minEnergy, maxEnergy);
				live.Add(new Particle { position = transform.position, startEnergy = energy, energy = energy + newMargin, emitMargin = newMargin });
			}
		}

		internal void Simulate(float deltaTime)
		{
			for (int i = 0; i < live.Count; i++)
			{
				Particle p = live[i];
				p.position += p.velocity * deltaTime;
				p.energy -= deltaTime + p.emitMargin;
				p.emitMargin = 0f;
				live[i] = p;
			}
			live.RemoveAll(p => p.energy <= 0f);
		}
	}

	// The Android side: the activity of com.unity3d.player.UnityPlayer logs each call it gets.
	public class AndroidJavaObject : IDisposable
	{
		public static readonly List<string> calls = new List<string>();

		public void Call(string methodName, params object[] args)
		{
			string call = methodName + "(" + string.Join(", ", args) + ")";
			calls.Add(call);
			Debug.Log("Android activity: " + call);
		}

		public T GetStatic<T>(string fieldName)
		{
			if (this is AndroidJavaClass c && c.className == "com.unity3d.player.UnityPlayer" && fieldName == "currentActivity")
				return (T)(object)new AndroidJavaObject();
			throw new InvalidOperationException("No static field " + fieldName);
		}

		public void Dispose()
		{
		}
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		internal readonly string className;

		public AndroidJavaClass(string className)
		{
			this.className = className;
		}
	}
}
