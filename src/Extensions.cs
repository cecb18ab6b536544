/*
 * Small helpers. Color and Vector3 are structs, so the With methods change a copy and return it,
 * leaving the caller's value as it was.
 */
using UnityEngine;

public static class Extensions {
	
	public static Color WithAlpha(this Color c, float a) {
		c.a = a;
		return c;
	}
	public static Color WithRed(this Color c, float r) {
		c.r = r;
		return c;
	}
	public static Color WithGreen(this Color c, float g) {
		c.g = g;
		return c;
	}
	public static Color WithBlue(this Color c, float b) {
		c.b = b;
		return c;
	}
	
	public static Vector3 WithX(this Vector3 v, float x) {
		v.x = x;
		return v;
	}
	public static Vector3 WithY(this Vector3 v, float y) {
		v.y = y;
		return v;
	}
	public static Vector3 WithZ(this Vector3 v, float z) {
		v.z = z;
		return v;
	}
	
	/// <summary>
	/// Linear search with string equality. A null array throws when the loop begins.
	/// </summary>
	public static bool HasString(this string[] s, string value){
		foreach(string item in s){
			if (item == value){
				return true;
			}
		}
		return false;
	}
	
	/// <summary>
	/// Depth-first: sets the object itself, then every descendant at any depth.
	/// </summary>
	public static void SetLayerRecursively(this GameObject go, int layer){
		go.layer = layer;
		foreach(Transform child in go.transform)
        {
			
            child.gameObject.SetLayerRecursively(layer);
        }
	}
	
	/// <summary>
	/// True for null or "", but false for whitespace.
	/// </summary>
	public static bool isNullOrEmpty(this string s){
		
		return s == null || s == string.Empty;
		
	}
}
