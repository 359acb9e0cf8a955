/*
 * Holds one spawn request: an integer type plus a balloon color and a position, which default to
 * BalloonColors.none and Vector3.zero when the shorter constructors are used.
 */
using UnityEngine;

public class SpawnData
{
	public int type;
	
	public Vector3 position;

	public BalloonColor balloonColor;

	public SpawnData(int _type)
	{
		type = _type;
		balloonColor = BalloonColors.none;
		position = Vector3.zero;
	}
	
	public SpawnData(int _type, BalloonColor _color)
	{
		type = _type;
		balloonColor = _color;
		position = Vector3.zero;
	}
	
	public SpawnData(int _type, BalloonColor _color, Vector3 _position)
	{
		type = _type;
		position = _position;
		balloonColor = _color;
	}
}
