/*
 * Exposes maxRange, minMaxRange, maxScale and the main controller's pointer position through
 * static getters backed by one instance set in Start. The first three getters throw until an
 * instance has started.
 */
using UnityEngine;

public class NodeController : MonoBehaviour {
	
	//***	Public Variables	***
	public float maxRange, minMaxRange;
	public float maxScale;
	//**************************
	
	public static NodeController instance;
	public static float MaxRange { get { return instance.maxRange; }}
	public static float MinMaxRange { get { return instance.minMaxRange; }}
	public static float MaxScale { get { return instance.maxScale;}}
	public static Vector3 NodePointer { get { return MainController.pointerPosition; }}
	
	
	void Start() {
		instance = this;
	}
	
	void Update() {
	}
}
