/*
 * Runs the assigned func when this object's collider is clicked; nothing happens if func is unset.
 */
using UnityEngine;
using System;

public class ButtonWithDelegate : MonoBehaviour {

	public delegate void Func();

	public Func func; 

	// Use this for initialization
	void Start () {
	
	}
	
	void OnMouseDown () {
		if(func != null)
		{
			func();
		}
	}
}
