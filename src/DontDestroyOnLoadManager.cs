/*
 * Records the objects made persistent through Add, so that Clear can destroy every one still
 * alive. Clear runs whenever one of these components wakes.
 */
using UnityEngine;
using System.Collections.Generic;

public class DontDestroyOnLoadManager : MonoBehaviour {
	static List<Object> _ddolObjects = new List<Object>();
	public static void Add(Object go) {
		DontDestroyOnLoad(go);
		_ddolObjects.Add(go);
	}
	public static void Clear() {
		foreach(Object o in _ddolObjects) {
			if(o!=null) {
				Destroy(o);
			}
		}
		_ddolObjects.Clear();
	}
	void Awake() {
		Clear();
	}
}
