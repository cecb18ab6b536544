/*
 * Serializable description of one map location: its region, symbol category, names and texts,
 * model viewer prefab and optional video.
 */
using UnityEngine;

[System.Serializable]
public class NodeData {
	
	public enum Location {
		NorthAmerica,
		SouthAmerica,
		Europe,
		Asia,
		Africa,
		Australia,
		Antarctica,
		PacificOceanWest,
		PacificOceanEast,
		AtlanticOcean,
		SouthernOcean,
		ArcticOcean,
		IndianOcean}
	
	public enum Symbol {
			Ancient,
			Modern,
			Natural,
			Animal,
			Culture,
			Other
	}
	
	public Location mLocation;
	public Symbol mSymbol = Symbol.Other;
	public string mName;
	public string mDisplayName;
	public string funFact;
	public string questionText;
	public string mModelViewerPrefabName;
	public string sourcesText;
	public string mVideoPath;
	public bool isVideo;
	
	/// <summary>
	/// Audio clip names lowercase mName, remove its spaces and append a suffix. For example, "Blue
	/// Lake" gives "bluelake-o", "bluelake-ff" and "bluelake-q".
	/// </summary>
	public string nameAudio {
		get { return mName.ToLower().Replace(" ",string.Empty) + "-o"; }
	}
	public string funFactAudio {
		get { return mName.ToLower().Replace(" ",string.Empty) + "-ff"; }
	}
	public string questionAudio {
		get { return mName.ToLower().Replace(" ",string.Empty) + "-q"; }
	}
}
