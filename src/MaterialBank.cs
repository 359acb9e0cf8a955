/*
 * Builds a name-to-material lookup from the inspector list at Start and publishes itself as the
 * static instance.
 */
using UnityEngine;
using System.Collections.Generic;

public class MaterialBank : MonoBehaviour {

	public List<Material> materials;
	Dictionary<string, Material> _materialDictionary;
	public static MaterialBank instance;
	bool initialized;
	// Use this for initialization
	void Start () {
		if(!initialized)
		{
			Init ();
		}
	}
	
	void Init()
	{
		initialized = true;
		_materialDictionary = new Dictionary<string, Material>();
		foreach(Material mat in materials)
		{
			// Dictionary.Add throws on a repeated key, so every material in the list needs a
			// distinct name.
			_materialDictionary.Add(mat.name, mat);
		}
		instance = this;
	}

	
	// Update is called once per frame
	void Update () {
	
	}
}
