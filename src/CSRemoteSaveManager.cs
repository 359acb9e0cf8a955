/*
 * A remote save store that keeps nothing: each getter returns the default it is given, and Save
 * and the setters do nothing. Subclasses override these.
 */
using UnityEngine;

public class CSRemoteSaveManager : MonoBehaviour {

	/// <summary>
	/// Each call makes a new GameObject that survives scene loads and carries the manager.
	/// </summary>
	public static CSRemoteSaveManager Create()
	{
		GameObject gameObject = new GameObject("CSRemoteSaveManager");
		
		DontDestroyOnLoad(gameObject);
		
		CSRemoteSaveManager smanager = gameObject.AddComponent<CSRemoteSaveManager>();

		return smanager;
	}
	
	public virtual void Save()
	{

	}

	public virtual  int GetInt(string key, int defaultValue)
	{
		return defaultValue;
	}

	public virtual float GetFloat(string key, float defaultValue)
	{
		return defaultValue;
	}

	public virtual bool GetBool(string key, bool defaultValue)
	{
		return defaultValue;
	}

	public virtual void SetInt(string key, int value)
	{
	}

	public virtual void SetFloat(string key, float value)
	{
	}

	public virtual void SetBool(string key, bool value)
	{
	}
} 
