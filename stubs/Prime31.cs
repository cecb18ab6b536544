// Stand-in for the social and phone-services plugins (Prime31 Facebook and Etcetera for Android):
// sign-in and posting with a session kept in memory, posts saved to a local folder, a web view
// that prints its address and a gallery that copies the file into a local folder.
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

namespace Prime31
{
	public enum FacebookSessionDefaultAudience { None, OnlyMe, Friends, Everyone }

	public class P31Error
	{
		public string message;

		public P31Error(string message) { this.message = message; }
	}

	public static class FacebookManager
	{
		public static event Action<P31Error> loginFailedEvent;
		public static event Action preLoginSucceededEvent;
		public static event Action reauthorizationSucceededEvent;
		public static event Action<P31Error> reauthorizationFailedEvent;

		internal static void RaiseLogin(string error)
		{
			if (error != null) { if (loginFailedEvent != null) loginFailedEvent(new P31Error(error)); }
			else if (preLoginSucceededEvent != null) preLoginSucceededEvent();
		}

		internal static void RaiseReauthorization(string error)
		{
			if (error != null) { if (reauthorizationFailedEvent != null) reauthorizationFailedEvent(new P31Error(error)); }
			else if (reauthorizationSucceededEvent != null) reauthorizationSucceededEvent();
		}
	}

	/// <summary>The sign-in session, kept in memory for as long as the program runs.</summary>
	public static class FacebookAndroid
	{
		static bool sessionOpen;
		static readonly List<object> permissions = new List<object>();

		internal static bool Online { get { return Application.internetReachability != NetworkReachability.NotReachable; } }

		public static void init(bool printDebugOutput)
		{
			Runtime.Say("Facebook: init");
		}

		/// <summary>A fresh app: no session and no permission granted.</summary>
		public static void Reset()
		{
			sessionOpen = false;
			permissions.Clear();
		}

		public static bool isSessionValid() { return sessionOpen; }

		internal static bool HasPermission(string permission) { return permissions.Contains(permission); }

		public static void login()
		{
			Runtime.Say("Facebook: login");
			Runtime.NextFrame(() =>
			{
				if (!Online)
				{
					Runtime.Say("Facebook: login failed, no network");
					FacebookManager.RaiseLogin("No network connection");
					return;
				}
				sessionOpen = true;
				Grant(new[] { "public_profile" });
				Runtime.Say("Facebook: logged in");
				FacebookManager.RaiseLogin(null);
			});
		}

		/// <summary>A List&lt;object&gt; of permission names, as the plugin's parsed answer is.</summary>
		public static object getSessionPermissions()
		{
			return new List<object>(permissions);
		}

		public static void reauthorizeWithPublishPermissions(string[] permissions, FacebookSessionDefaultAudience defaultAudience)
		{
			Runtime.Say("Facebook: ask for " + string.Join(", ", permissions) + " (audience " + defaultAudience + ")");
			Runtime.NextFrame(() =>
			{
				if (!Online)
				{
					Runtime.Say("Facebook: permissions not granted, no network");
					FacebookManager.RaiseReauthorization("No network connection");
					return;
				}
				Grant(permissions);
				Runtime.Say("Facebook: granted " + string.Join(", ", permissions));
				FacebookManager.RaiseReauthorization(null);
			});
		}

		static void Grant(string[] asked)
		{
			foreach (string permission in asked)
				if (!permissions.Contains(permission)) permissions.Add(permission);
		}
	}

	/// <summary>Posting: a post is saved under persistentDataPath/Facebook and answered with its id.</summary>
	public class Facebook
	{
		public static readonly Facebook instance = new Facebook();

		long lastPostId = 1000000000;

		public void postImage(byte[] image, string message, Action<string, object> completionHandler)
		{
			Runtime.Say("Facebook: post image (" + image.Length + " bytes) \"" + message + "\"");
			Runtime.NextFrame(() =>
			{
				string error = Refusal();
				if (error != null)
				{
					Runtime.Say("Facebook: post failed, " + error);
					completionHandler(error, null);
					return;
				}
				string id = (++lastPostId).ToString();
				string folder = Path.Combine(Application.persistentDataPath, "Facebook");
				Directory.CreateDirectory(folder);
				string path = Path.Combine(folder, id + ".jpg");
				File.WriteAllBytes(path, image);
				Runtime.Say("Facebook: posted " + id + ", saved to " + path);
				completionHandler(null, new Dictionary<string, object> { { "id", id } });
			});
		}

		static string Refusal()
		{
			if (!FacebookAndroid.Online) return "No network connection";
			if (!FacebookAndroid.isSessionValid()) return "No open session: log in first";
			if (!FacebookAndroid.HasPermission("publish_actions")) return "No publish_actions permission";
			return null;
		}
	}
}

public static class EtceteraAndroid
{
	public static void showWebView(string url)
	{
		Runtime.Say("Web view: " + url);
	}

	public static void showCustomWebView(string url, bool disableTitle, bool disableBackButton)
	{
		showWebView(url);
	}

	/// <summary>Copies the photo into persistentDataPath/Gallery; false when there is no such file.</summary>
	public static bool saveImageToGallery(string pathToPhoto, string title)
	{
		if (!File.Exists(pathToPhoto))
		{
			Runtime.Say("Gallery: no file " + pathToPhoto);
			return false;
		}
		string folder = Path.Combine(Application.persistentDataPath, "Gallery");
		Directory.CreateDirectory(folder);
		string path = Path.Combine(folder, Path.GetFileName(pathToPhoto));
		File.Copy(pathToPhoto, path, true);
		Runtime.Say("Gallery: saved \"" + title + "\" as " + path);
		return true;
	}
}
