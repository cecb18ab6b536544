// Stand-in for the AR camera kit (Vuforia): the camera device and the printed sheets it tracks.
// Nothing looks through a camera here; the player sets a sheet's status when it comes into or
// out of view, and the device says what focus mode it was given.
using System.Collections.Generic;
using UnityEngine;

namespace Vuforia
{
	public class VuforiaBehaviour : MonoBehaviour
	{
		/// <summary>The camera that shows the camera image; the scene sets it.</summary>
		public Camera PrimaryCamera;
	}

	public class CameraDevice
	{
		public enum FocusMode { FOCUS_MODE_NORMAL, FOCUS_MODE_TRIGGERAUTO, FOCUS_MODE_CONTINUOUSAUTO, FOCUS_MODE_INFINITY, FOCUS_MODE_MACRO }

		static readonly CameraDevice instance = new CameraDevice();

		public static CameraDevice Instance { get { return instance; } }

		/// <summary>There is no lens to focus, so the mode is said and taken.</summary>
		public bool SetFocusMode(FocusMode mode)
		{
			Runtime.Say("Camera focus mode: " + mode);
			return true;
		}
	}

	public interface ITrackableEventHandler
	{
		void OnTrackableStateChanged(TrackableBehaviour.Status previousStatus, TrackableBehaviour.Status newStatus);
	}

	public class TrackableBehaviour : MonoBehaviour
	{
		public enum Status { UNKNOWN, UNDEFINED, NOT_FOUND, DETECTED, TRACKED, EXTENDED_TRACKED }

		public string TrackableName;

		readonly List<ITrackableEventHandler> handlers = new List<ITrackableEventHandler>();
		Status status = Status.NOT_FOUND;

		public void RegisterTrackableEventHandler(ITrackableEventHandler handler)
		{
			handlers.Add(handler);
		}

		/// <summary>The player calls this when the sheet comes into (TRACKED) or out of (NOT_FOUND) view.</summary>
		public void SetStatus(Status newStatus)
		{
			Status previous = status;
			status = newStatus;
			foreach (ITrackableEventHandler handler in handlers.ToArray())
				handler.OnTrackableStateChanged(previous, newStatus);
		}
	}
}
