// Stand-in for Unity's engine services (UnityEngine): time, input, raycasts, camera, levels,
// resources, preferences and the log. Written from this project's scripts, not from Unity's code.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public static class Time
	{
		public static float time
		{
			get { return (float)Host.now; }
		}

		public static float deltaTime { get; internal set; }

		public static float fixedDeltaTime = 0.02f;
	}

	public static class Screen
	{
		public static int width = 1280;
		public static int height = 720;
	}

	// The host sets the pointer and axes; the scripts read them.
	public static class Input
	{
		static readonly bool[] buttons = new bool[3];
		static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
		internal static bool wasDown;

		public static Vector3 mousePosition { get; set; }

		public static void SetMouseButton(int button, bool down)
		{
			buttons[button] = down;
		}

		public static void SetAxis(string axisName, float value)
		{
			axes[axisName] = value;
		}

		internal static void Reset()
		{
			Array.Clear(buttons, 0, buttons.Length);
			axes.Clear();
			wasDown = false;
			mousePosition = Vector3.zero;
		}

		public static bool GetMouseButton(int button)
		{
			return buttons[button];
		}

		/// <summary>
		/// Only names such as "mouse 0" are read, from buttons the host sets. Any other key is
		/// false here, while Unity reads the keyboard and throws on an unknown key name.
		/// </summary>
		public static bool GetKey(string name)
		{
			return name.StartsWith("mouse ") && buttons[int.Parse(name.Substring(6))];
		}

		/// <summary>
		/// An axis the host never set gives 0 here, while Unity throws for an axis not set up in
		/// its input settings.
		/// </summary>
		public static float GetAxis(string axisName)
		{
			float value;
			return axes.TryGetValue(axisName, out value) ? value : 0f;
		}
	}

	public struct Ray
	{
		public Vector3 origin;
		public Vector3 direction;

		public Ray(Vector3 origin, Vector3 direction)
		{
			this.origin = origin;
			this.direction = direction.normalized;
		}
	}

	public struct RaycastHit
	{
		public Vector3 point;
		public Vector3 normal;
		public float distance;
		public Collider collider;
	}

	public static class Physics
	{
		// Each enabled collider is a box centred on its transform's position, sized by its scale.
		public static bool Raycast(Ray ray, out RaycastHit hitInfo)
		{
			hitInfo = new RaycastHit();
			bool found = false;
			foreach (GameObject go in Host.objects.ToArray())
			{
				if (!go.activeInHierarchy)
					continue;
				foreach (Component c in go.components)
				{
					Collider col = c as Collider;
					if (col == null || !col.enabled)
						continue;
					Vector3 center = go.transform.position;
					Vector3 size = go.transform.lossyScale;
					float near = float.NegativeInfinity, far = float.PositiveInfinity;
					int axis = 0;
					float side = 0f;
					bool miss = false;
					for (int i = 0; i < 3 && !miss; i++)
					{
						float half = Math.Abs(size[i]) / 2f;
						float lo = center[i] - half, hi = center[i] + half;
						if (Math.Abs(ray.direction[i]) < 1e-9f)
						{
							miss = ray.origin[i] < lo || ray.origin[i] > hi;
							continue;
						}
						float t1 = (lo - ray.origin[i]) / ray.direction[i];
						float t2 = (hi - ray.origin[i]) / ray.direction[i];
						float s = -Math.Sign(ray.direction[i]);
						if (t1 > t2)
						{
							float swap = t1;
							t1 = t2;
							t2 = swap;
						}
						if (t1 > near)
						{
							near = t1;
							axis = i;
							side = s;
						}
						far = Math.Min(far, t2);
					}
					if (miss || near > far || far < 0f)
						continue;
					float dist = Math.Max(near, 0f);
					if (found && dist >= hitInfo.distance)
						continue;
					found = true;
					Vector3 normal = Vector3.zero;
					normal[axis] = side;
					hitInfo = new RaycastHit { point = ray.origin + ray.direction * dist, normal = normal, distance = dist, collider = col };
				}
			}
			return found;
		}
	}

	public class Camera : Behaviour
	{
		public float fieldOfView = 60f;
		public Matrix4x4 projectionMatrix = Matrix4x4.Perspective(60f, Screen.width / (float)Screen.height, 0.3f, 1000f);

		public static Camera main
		{
			get
			{
				foreach (GameObject go in GameObject.FindGameObjectsWithTag("MainCamera"))
				{
					Camera cam = go.GetComponent<Camera>();
					if (cam != null && cam.enabled)
						return cam;
				}
				return null;
			}
		}

		// A pinhole view: the focal length in pixels, and z the distance along the camera's forward
		// axis.
		float Focal()
		{
			return Screen.height / 2f / (float)Math.Tan(fieldOfView * Math.PI / 360.0);
		}

		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			Vector3 l = Quaternion.Inverse(transform.rotation) * (position - transform.position);
			float k = Focal() / l.z;
			return new Vector3(Screen.width / 2f + l.x * k, Screen.height / 2f + l.y * k, l.z);
		}

		public Vector3 ScreenToWorldPoint(Vector3 position)
		{
			float k = position.z / Focal();
			Vector3 l = new Vector3((position.x - Screen.width / 2f) * k, (position.y - Screen.height / 2f) * k, position.z);
			return transform.position + transform.rotation * l;
		}

		public Ray ScreenPointToRay(Vector3 position)
		{
			Vector3 far = ScreenToWorldPoint(new Vector3(position.x, position.y, 1f));
			return new Ray(transform.position, far - transform.position);
		}
	}

	public static class Application
	{
		public static bool isPlaying
		{
			get { return true; }
		}

		public static string loadedLevelName
		{
			get { return Host.level; }
		}

		public static void LoadLevel(string name)
		{
			Host.LoadLevel(name);
		}

		/// <summary>
		/// The level is built at once and the operation is already done, unlike Unity, which loads
		/// over later frames.
		/// </summary>
		public static AsyncOperation LoadLevelAsync(string name)
		{
			Host.LoadLevel(name);
			return new AsyncOperation { isDone = true };
		}

		/// <summary>
		/// Only logs the address, where Unity opens it in the device's browser.
		/// </summary>
		public static void OpenURL(string url)
		{
			Debug.Log("OpenURL " + url);
		}
	}

	public static class Resources
	{
		public static Object Load(string path)
		{
			Object asset;
			return Host.assets.TryGetValue(path, out asset) ? asset : null;
		}

		public static Object Load(string path, Type systemTypeInstance)
		{
			Object asset = Load(path);
			return systemTypeInstance.IsInstanceOfType(asset) ? asset : null;
		}
	}

	public static class PlayerPrefs
	{
		/// <summary>
		/// Values live in memory for this process only and Reset clears them, while Unity saves
		/// preferences to disk.
		/// </summary>
		static readonly Dictionary<string, int> ints = new Dictionary<string, int>();

		public static int GetInt(string key)
		{
			int value;
			return ints.TryGetValue(key ?? "", out value) ? value : 0;
		}

		public static void SetInt(string key, int value)
		{
			ints[key ?? ""] = value;
		}

		public static void DeleteAll()
		{
			ints.Clear();
		}
	}

	public static class Debug
	{
		public static void Log(object message)
		{
			Console.WriteLine(message);
		}
	}

	public class Renderer : Component
	{
		public bool enabled = true;
	}

	public class Collider : Component
	{
		public bool enabled = true;
	}

	public class MeshCollider : Collider
	{
	}

	public class TextAsset : Object
	{
		public TextAsset(string text)
		{
			this.text = text;
		}

		public string text { get; private set; }
	}
}
