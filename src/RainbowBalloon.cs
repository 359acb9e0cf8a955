/*
 * Keeps balloonColor in the _balloonColor field with no extra rules.
 */
using UnityEngine;

public class RainbowBalloon : Balloon
{
	#region implemented abstract members of Balloon

	public override BalloonColor balloonColor {
		get {
			return _balloonColor;
		}
		set {
			_balloonColor = value;
		}
	}

	#endregion


}
