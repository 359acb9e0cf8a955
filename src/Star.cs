/*
 * A star balloon that, when it bursts, sends copies of itself toward the ends of its row and/or
 * column. Burst moves this star to the low end and instantiates clones aimed at the high end, plus
 * the column's low end when both flags are set. Each clone has isAllowedToBurst cleared before it
 * is popped, so its own Burst returns at once and the spread does not repeat. Speeds grow with the
 * distance this star travels.
 */
using UnityEngine;

public class Star : Balloon
{
	public bool vertical = false;
	public bool horizontal = false;
	public bool super = false;
	public bool isAllowedToBurst = true;
	public override void Pop(float delay, int popPower) {
		base.Pop(delay, popPower);
		// Runs after the base Pop so any delay it sets is overridden and the star moves at once.
		movementDelay = 0f;
	}

	public override void Flash()
	{
		if(vertical)
		{
			// flash
			GameObject p = spawner.particlePool.GetParticle("ParticleFlash");
			Vector3 pos = transform.position;
			// The flash sits one unit lower on z than the star; the horizontal one is turned 90
			// degrees.
			pos.z--;
			p.transform.position = pos;
			p.transform.rotation = Quaternion.identity;
		}

		if( horizontal)
		{
			// flash
			GameObject p = spawner.particlePool.GetParticle("ParticleFlash");
			Vector3 pos = transform.position;
			pos.z--;
			p.transform.position = pos;
			p.transform.rotation = Quaternion.Euler(0f, 0f, 90f);
		}
	}

	public override void Burst()
	{
		if (!isAllowedToBurst)
			return;

		base.Burst();

		Vector2 startGrid = gridPosition;
		int distance = 0;

		if(vertical)
		{
			int row = (int)startGrid.y;
			gridPosition = new Vector2(spawner.GetMinX(row), row);
			// E.g. a start x of 5 and a row minimum of 1 give distance 4, so speed 8 and max speed
			// 10; the clone uses the same figures though it travels to the other end.
			distance = (int)Mathf.Abs(startGrid.x - gridPosition.x);
			targetPosition = TargetFromGrid();

			Star starOther = (Star)Instantiate(this);
			starOther.balloonColor = balloonColor;
			starOther.transform.parent = transform.parent;
			starOther.gridPosition = new Vector2(spawner.GetMaxX(row), row);
			starOther.targetPosition = starOther.TargetFromGrid();
			// Cleared before Pop so the clone cannot start a burst of its own.
			starOther.isAllowedToBurst = false;
			starOther.Pop (0f, 1);
			starOther._speed = 2f * distance;
			starOther._maxSpeed = 2.5f * distance;
		}

		if(horizontal)
		{
			int column = (int)startGrid.x;
			Star star = null;
			// With both flags this star already travels along the row, so a clone takes the
			// column's low end, still using the row distance.
			if(vertical)
			{
				star = (Star)Instantiate(this);
				star.balloonColor = balloonColor;
				star.transform.parent = transform.parent;
				star.gridPosition = new Vector2(column, spawner.GetMinY(column));
				star.targetPosition = star.TargetFromGrid();
				star.isAllowedToBurst = false;
				star.Pop(0f, 1);
				star._speed = 2f * distance;
				star._maxSpeed = 2.5f * distance;
			}
			else
			{
				gridPosition = new Vector2(column, spawner.GetMinY(column));
				distance = (int)Mathf.Abs(startGrid.y - gridPosition.y);
				targetPosition = TargetFromGrid();;
			}

			star = (Star)Instantiate(this);
			star.balloonColor = balloonColor;
			star.transform.parent = transform.parent;
			star.gridPosition = new Vector2(column, spawner.GetMaxY(column));
			star.targetPosition = star.TargetFromGrid();
			star.isAllowedToBurst = false;
			star.Pop(0f, 1);
			star._speed = 2f * distance;
			star._maxSpeed = 2.5f * distance;
		}

		_speed = 2f * distance;
		_maxSpeed = 2.5f * distance;
	}

}
