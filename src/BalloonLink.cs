/*
 * Pairs two balloons and compares links by reference, either in the same order or reversed.
 */
using UnityEngine;

public class BalloonLink
 {
	public Balloon a;
	public Balloon b;
	
	public BalloonLink(Balloon _a,Balloon _b)
	{
		a = _a;
		b = _b;
	}

	public bool IsEqual(BalloonLink link)
	{
		if(a == link.a && b == link.b)
		{
		 	return true;
		}

		return false;
	}

	public bool IsReversed(BalloonLink link)
	{
		if(a == link.b && b == link.a)
		{
			return true;
		}

		return false;
	}
}
