// Stand-in for the Vuforia AR SDK: the camera and the tracker are devices, so the host fires the
// tracker's status changes and the camera only keeps its settings. Written from this project's
// scripts, not from the SDK's code.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Vuforia
{
	public interface ITrackableEventHandler
	{
		void OnTrackableStateChanged(TrackableBehaviour.Status previousStatus, TrackableBehaviour.Status newStatus);
	}

	public interface IVideoBackgroundEventHandler
	{
		void OnVideoBackgroundConfigChanged();
	}

	public class TrackableBehaviour : MonoBehaviour
	{
		public enum Status
		{
			NOT_FOUND = -1,
			UNKNOWN = 0,
			UNDEFINED = 1,
			DETECTED = 2,
			TRACKED = 3,
			EXTENDED_TRACKED = 4
		}

		readonly List<ITrackableEventHandler> handlers = new List<ITrackableEventHandler>();

		public string TrackableName { get; set; }

		public Status CurrentStatus { get; private set; } = Status.NOT_FOUND;

		public void RegisterTrackableEventHandler(ITrackableEventHandler trackableEventHandler)
		{
			handlers.Add(trackableEventHandler);
		}

		// The host's tracker reports a new status; every registered handler hears of the change.
		public void SetStatus(Status newStatus)
		{
			Status previous = CurrentStatus;
			CurrentStatus = newStatus;
			foreach (ITrackableEventHandler handler in handlers.ToArray())
				handler.OnTrackableStateChanged(previous, newStatus);
		}
	}

	public class ImageTargetBehaviour : TrackableBehaviour
	{
	}

	public class CameraDevice
	{
		public enum CameraDirection
		{
			CAMERA_DEFAULT,
			CAMERA_BACK,
			CAMERA_FRONT
		}

		public enum CameraDeviceMode
		{
			MODE_DEFAULT = -1,
			MODE_OPTIMIZE_SPEED = -2,
			MODE_OPTIMIZE_QUALITY = -3
		}

		public enum FocusMode
		{
			FOCUS_MODE_NORMAL,
			FOCUS_MODE_TRIGGERAUTO,
			FOCUS_MODE_CONTINUOUSAUTO,
			FOCUS_MODE_INFINITY,
			FOCUS_MODE_MACRO
		}

		internal static CameraDevice instance;

		public static CameraDevice Instance
		{
			get { return instance ?? (instance = new CameraDevice()); }
		}

		public CameraDeviceMode mode { get; private set; } = CameraDeviceMode.MODE_DEFAULT;
		public FocusMode focusMode { get; private set; } = FocusMode.FOCUS_MODE_NORMAL;
		public bool running { get; private set; }

		/// <summary>
		/// These calls touch no camera and always report success, whereas in the Vuforia SDK they
		/// drive the device camera and can return false.
		/// </summary>
		public bool Init(CameraDirection cameraDirection)
		{
			return true;
		}

		public bool Deinit()
		{
			return true;
		}

		public bool Start()
		{
			running = true;
			return true;
		}

		public bool Stop()
		{
			running = false;
			return true;
		}

		public bool SelectVideoMode(CameraDeviceMode mode)
		{
			this.mode = mode;
			return true;
		}

		/// <summary>
		/// Any focus mode is accepted here; the Vuforia SDK returns false for a mode the device
		/// does not support.
		/// </summary>
		public bool SetFocusMode(FocusMode mode)
		{
			focusMode = mode;
			return true;
		}
	}

	// On its first frame it tells the initialized, then the started callbacks, then the video
	// background handlers; OnApplicationPause tells the pause callbacks.
	public class VuforiaBehaviour : MonoBehaviour
	{
		readonly List<Action> initialized = new List<Action>();
		readonly List<Action> startedCallbacks = new List<Action>();
		readonly List<Action<bool>> paused = new List<Action<bool>>();
		readonly List<IVideoBackgroundEventHandler> videoHandlers = new List<IVideoBackgroundEventHandler>();
		bool running;

		public static VuforiaBehaviour Instance { get; private set; }

		public CameraDevice.CameraDeviceMode CameraDeviceMode
		{
			get { return CameraDevice.Instance.mode; }
		}

		void Awake()
		{
			Instance = this;
		}

		void Update()
		{
			if (running)
				return;
			running = true;
			CameraDevice.Instance.Start();
			foreach (Action a in initialized.ToArray())
				a();
			foreach (Action a in startedCallbacks.ToArray())
				a();
			foreach (IVideoBackgroundEventHandler h in videoHandlers.ToArray())
				h.OnVideoBackgroundConfigChanged();
		}

		void OnApplicationPause(bool pause)
		{
			foreach (Action<bool> a in paused.ToArray())
				a(pause);
		}

		public void RegisterVuforiaInitializedCallback(Action callback)
		{
			initialized.Add(callback);
		}

		public void RegisterVuforiaStartedCallback(Action callback)
		{
			startedCallbacks.Add(callback);
		}

		public void RegisterOnPauseCallback(Action<bool> callback)
		{
			paused.Add(callback);
		}

		public void RegisterVideoBgEventHandler(IVideoBackgroundEventHandler handler)
		{
			videoHandlers.Add(handler);
		}
	}
}
