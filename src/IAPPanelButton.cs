using UnityEngine;

public class IAPPanelButton : MonoBehaviour {

	public IAPPanel iapPanel;

	public Animator _anim;
	// Use this for initialization
	void Start () 
	{
	}
	
	public void Animate()
	{
		if(_anim)
		{
			_anim.Play("pulse");
		}
	}

	// Update is called once per frame
	void Update () 
	{
	
	}

	/// <summary>
	/// Only opens the panel; a click while it is shown does nothing.
	/// </summary>
	void OnMouseUp()
	{
		if(iapPanel.shown)
		{
		}
		else
		{
			iapPanel.Show();
			if(_anim)
			{
				_anim.Play("idle");
			}
		}
	}
}
