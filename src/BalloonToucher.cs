using UnityEngine;
using System;
using System.Collections.Generic;

public class BalloonToucher : MonoBehaviour
{
	public ParticlePool particlePool;
	public IAPPanel iapPanel;
	public AudioSource negativePowerupClick;
	public BalloonSpawner spawner;
	public List<Balloon> balloons;
	private Balloon _firstBalloon = null;
	private Balloon _lastBalloon = null;

	public ToucherLine toucherLinePrefab;

	private List<BalloonLink> _balloonLinks = new List<BalloonLink>();
	private List<ToucherLine> _toucherLines = new List<ToucherLine> ();

	public bool squareMade = false;
	public Scorer scorer;
	
	private List<Balloon> _balloonsToPop = new List<Balloon>();

	public SoundPool soundPool;
	private bool _firstMove = true;

	private List<SpawnData> _specialsToSpawn = new List<SpawnData>();

	//these are modes for the balloon toucher
	public static int MODE_NORMAL = 0;
	public static int MODE_POWER_UP = 1;
	public static int MODE_STAR = 2;
	public static int MODE_MOON = 3;
	public static int MODE_RAINBOW = 4;

	public int mode = MODE_NORMAL;

	void Start()
	{
		mode = MODE_NORMAL;
	}

	public StateManager.PowerUp powerUpType;

	private ToucherLine GetToucherLine()
	{
		ToucherLine toucherLine = null;
		foreach(ToucherLine t in _toucherLines)
		{
			if (!t.gameObject.activeInHierarchy)
			{
				toucherLine = t;
				break;
			}
		}

		if (toucherLine == null)
		{
			toucherLine = (ToucherLine)Instantiate(toucherLinePrefab);
			_toucherLines.Add(toucherLine);
		}

		toucherLine.gameObject.SetActive(true);
		return toucherLine;

	}

	private bool LinkExists(BalloonLink link, bool checkReversed)
	{
		foreach(BalloonLink l in _balloonLinks)
		{
			if (checkReversed)
			{
				if (l.IsEqual(link) || l.IsReversed(link))
				{
					return true;
				}
			}
			else
			{
				if (l.IsEqual(link))
				{
					return true;
				}
			}
			
		}

		return false;
	}

	private bool CheckColors(BalloonColor a, BalloonColor b)
	{
		if (a == b)
		{
			return true;
		}

		if (a == BalloonColors.rainbow)
		{
			return true;
		}

		if (b == BalloonColors.rainbow)
		{
			return true;
		}

		if ((b == BalloonColors.clear) || (a == BalloonColors.clear))
		{
			return true;
		}

		return false;
		
	}

	private void RemoveBalloon(Balloon hitBalloon)
	{
		if (hitBalloon != _lastBalloon)
		{
			hitBalloon.Idle();
			_lastBalloon.Idle();
			
			int index = balloons.IndexOf(hitBalloon);
			
			balloons.RemoveAt(index);

			index = balloons.IndexOf(_lastBalloon);
			if (index != -1)
			{
				balloons.RemoveAt(index);
			}
		}
		
		//always make sure the last balloon in the list is still the last one in the game
		if (balloons.Count > 0)
		{
			_lastBalloon = balloons[balloons.Count-1];
		}
	}

	private bool CheckType(int type)
	{
		//if it's any of the other special balloons then don't do anything
		if (type == Balloon.SPECIAL_BOMB ||
		    type == Balloon.SPECIAL_BUTTERFLY)
		{
			return false;
		}
		
		return true;
	}

	void PlayJoinSound(int count)
	{
		if (count < 1)
		{
			return;
		}

		int maxCount = 8;

		string key = ((count-1) % maxCount + 1).ToString();

		if (soundPool != null)
		{
			soundPool.PlaySound("POP_NoteSequence_A_0" + key);
		}
	}

	private void AddBalloonsToPop(List<Balloon> balloonsToAdd)
	{
		foreach(Balloon b in balloonsToAdd)
		{
			if (!_balloonsToPop.Contains(b))
			{
				_balloonsToPop.Add(b);
			}
		}
	}

	private void SpawnSpecials()
	{
		int indexToUse = 0;

		List<Balloon> cachedBalloons = new List<Balloon>();

		for (int i = _balloonLinks.Count - 1; i >=0; i--)
		{
			if (!cachedBalloons.Contains(_balloonLinks[i].b))
			{
				cachedBalloons.Add(_balloonLinks[i].b);
			}
			if (!cachedBalloons.Contains(_balloonLinks[i].a))
			{
				cachedBalloons.Add(_balloonLinks[i].a);
			}
		}

		foreach(SpawnData data in _specialsToSpawn)
		{
			while ((indexToUse < cachedBalloons.Count) && (spawner.CheckGridPositionOccupied(cachedBalloons[indexToUse].gridPosition))) 
			{
				indexToUse++;
			}
			
			if (indexToUse >= cachedBalloons.Count)
			{	
				break;
			}

			spawner.SpawnSpecial(cachedBalloons[indexToUse].gridPosition, data.type, data.balloonColor);
			indexToUse++;
		}

		_specialsToSpawn.Clear();
	}

	private Balloon FindFirstColored(List<Balloon> inBalloons)
	{
		foreach(Balloon b in inBalloons)
		{ 
			if (b.balloonColor != BalloonColors.rainbow)
			{
				return b;
			}
		}

		return inBalloons[0];
	}

	private Balloon FindFirstColored(List<BalloonLink> inBalloonLinks)
	{
		foreach(BalloonLink link in inBalloonLinks)
		{ 
			if (link.a.balloonColor != BalloonColors.rainbow)
			{
				return link.a;
			}

			if (link.b.balloonColor != BalloonColors.rainbow)
			{
				return link.b;
			}
		}
		
		return inBalloonLinks[0].a;
	}

	private void MakeRainbows()
	{
		Balloon firstNonRainbowColor = FindFirstColored(_balloonsToPop);

		foreach(Balloon b in _balloonsToPop)
		{
			if (b.balloonColor == BalloonColors.rainbow)
			{
				b.balloonColor = firstNonRainbowColor.balloonColor;
			}
		}
	}

	private void PopBalloons()
	{		
		//only pop balloons once
		_balloonsToPop.Clear();
		
		foreach(BalloonLink link in _balloonLinks)
		{
			if (!balloons.Contains(link.a))
			{
				balloons.Add(link.a);
			}

			if (!balloons.Contains(link.b))
			{
				balloons.Add(link.b);
			}
		}

		if (squareMade)
		{
			AddBalloonsToPop(PopSquare());
			AddSpecialSquare();
			scorer.rainbowFormed = true;
		}
		else if (balloons.Count == 4)
		{
			AddSpecialStar();
			scorer.starFormed = true;
		}
		else if(balloons.Count > 4)
		{
			AddSpecialMoon();
			scorer.moonFormed = true;
		}
		
		AddBalloonsToPop(PopNormal());
	
		if (_balloonsToPop.Count > 1)
		{
			MakeRainbows();

			spawner.ResetPopDelay();
			spawner.PopBalloons(_balloonsToPop, true, Balloon.NORMAL_POP_POWER, 0f);

			SpawnSpecials();
			
			_balloonsToPop.Clear();
			
			scorer.BalloonsWerePopped();
			
			spawner.Respawn();
			spawner.MakeMove();
			scorer.MakeMove();
		}
	}

	private bool CheckLine(int inARow)
	{
		int axCount = 0;
		int ayCount = 0;

		//check for a straight line
		for (int i = 0; i < balloons.Count-1; i++)
		{
			int nextBalloonIndex = (i + 1) % balloons.Count;

			Balloon a = balloons[i];
			Balloon b = balloons[nextBalloonIndex]; 

			if (Mathf.Approximately(a.targetPosition.x, b.targetPosition.x))
			{
				axCount++;
			}
			else
			{
				axCount = 0;
			}
			
			if (Mathf.Approximately(a.targetPosition.y, b.targetPosition.y))
			{
				ayCount++;
			}
			else
			{
				ayCount = 0;
			}
		

			if (axCount >= inARow-1 || ayCount >= inARow-1)
			{
				return true;
			}
		}

		return false;
	}

	private void AddSpecialMoon()
	{
		Balloon colorBalloon = FindFirstColored(balloons);
		_specialsToSpawn.Add(new SpawnData(Balloon.SPECIAL_MOON, colorBalloon.balloonColor));
	}

	private void AddSpecialStar()
	{
		Balloon colorBalloon = FindFirstColored(balloons);
		BalloonColor color = colorBalloon.balloonColor;
		
		if (color == BalloonColors.rainbow)
		{
			_specialsToSpawn.Add(new SpawnData(Balloon.SPECIAL_RAINBOW_STAR, color));
		}
		else
		{
			_specialsToSpawn.Add(new SpawnData(Balloon.SPECIAL_STAR, color));
		}
	}

	private void AddSpecialSquare()
	{
		_specialsToSpawn.Add(new SpawnData(Balloon.SPECIAL_RAINBOW, BalloonColors.rainbow));
	}

	private List<Balloon> PopNormal()
	{
		return balloons;
	}

	private List<Balloon> PopSquare()
	{
		Polygon polyBounds = new Polygon();
		
		for (int i = 0; i < _balloonLinks.Count; i++)
		{
			Vector2 gridPosition = _balloonLinks[i].a.gridPosition;
			polyBounds.AddVertex(gridPosition);
		}
		polyBounds.AddVertex(_balloonLinks[_balloonLinks.Count-1].b.gridPosition);

		//add the box
		List<Balloon> popBalloons = new List<Balloon>();

		popBalloons.AddRange(balloons);

		foreach(Balloon b in spawner.balloons)
		{ 
			if (polyBounds.PointInside(b.gridPosition))
			{
				if (!popBalloons.Contains(b))
				{
					popBalloons.Add(b);
				}
			}
		}
	
		return popBalloons;
	}

	private void ResetToucherLines()
	{
		foreach (ToucherLine toucherLine in _toucherLines)
		{
			toucherLine.gameObject.SetActive(false);
		}
	}

	private void DoSpecialMode()
	{
		if (scorer.gameOver)
		{
			return;
		}

		Balloon hitBalloon = null;

		if (Input.GetMouseButton(0))
		{
			Vector3 touchPosition = Camera.main.ScreenToWorldPoint(Input.mousePosition);
			touchPosition.z = 0;
			
			transform.position = touchPosition;
			hitBalloon = CheckHit(touchPosition);

			//make sure touched down on a balloon
			if (iapPanel != null)
			{
				iapPanel.TouchThisFrame(true);
			}
		}
		else
		{
			if (iapPanel != null)
			{
				iapPanel.TouchThisFrame(false);
			}

			if (_lastBalloon != null)
			{
				if (_lastBalloon.type == Balloon.NORMAL)
				{
					bool spawns = false;
					if (powerUpType == StateManager.PowerUp.wand)
					{
						_lastBalloon.balloonColor = BalloonColors.clear;
					}
					else if(powerUpType == StateManager.PowerUp.rainbowBalloon)
					{
						spawner.SpawnSpecial(_lastBalloon.gridPosition, Balloon.SPECIAL_RAINBOW, BalloonColors.rainbow);
						spawns = true;
					}
					else if(powerUpType == StateManager.PowerUp.rainbowStar)
					{
						spawner.SpawnSpecial(_lastBalloon.gridPosition, Balloon.SPECIAL_STAR, BalloonColors.clear);
						spawns = true;
					}
					else if(powerUpType == StateManager.PowerUp.rainbowMoon)
					{
						spawner.SpawnSpecial(_lastBalloon.gridPosition, Balloon.SPECIAL_MOON, BalloonColors.clear);
						spawns = true;
					}
					
					#if UNITY_WP8 || UNITY_WINRT
                	GA.API.Design.NewEvent("powerUpUsed:" + powerUpType, StateManager.currentLevel.number);
                	#else
		        	GA.API.Design.NewEvent("powerUpUsedgoogle:" + powerUpType, StateManager.currentLevel.number);
		        	#endif
					StateManager.AddToPowerUpCount(powerUpType, -1);
					StateManager.Save();
					
					if (iapPanel != null)
					{
						iapPanel.DelayHide();
						iapPanel.Lock(0.1f);
					}
					else
					{
						Debug.LogError("please set iapPanel on balloon toucher, so that it can call DelayHide() on the iap panel");
					}
					
					if (spawns)
					{
						spawner.balloons.Remove(_lastBalloon);
						Destroy(_lastBalloon.gameObject);
					}

					GameObject starBurst = particlePool.GetParticle("StarBurst");
					soundPool.PlaySound("POP_Magic_Wand");
					Vector3 position = starBurst.transform.position;
					position.x = _lastBalloon.transform.position.x;
					position.y = _lastBalloon.transform.position.y;
					starBurst.transform.position = position;

					if (iapPanel != null)
					{
						if (iapPanel.currentButton != null)
						{
							starBurst = particlePool.GetParticle("StarBurst");
							position = starBurst.transform.position;
							position.x = iapPanel.currentButton.transform.position.x;
							position.y = iapPanel.currentButton.transform.position.y;
							
							starBurst.transform.position = position;
						}
					}
					_lastBalloon = null;

					mode = BalloonToucher.MODE_NORMAL;
				}
				else
				{
					negativePowerupClick.Play();
					_lastBalloon = null;
				}
			}
		}

		if (iapPanel != null)
		{
			iapPanel.SetPowerUpMode(powerUpType);
		}

		//if we're holding it down and not on a balloon set the hit balloon variable and make sure the iap panel closes that instant.
		if (iapPanel != null)
		{
			if (hitBalloon != null)
			{
				iapPanel.BalloonHitThisFrame(true);
			}
			else
			{
				iapPanel.BalloonHitThisFrame(false);
			}
		}

		if(hitBalloon != null)
		{
			_lastBalloon = hitBalloon;
		}

		return;
	}

	private Balloon JoinBalloon(Balloon lastBalloon, Balloon hitBalloon)
	{
		//if there's no first balloon - don't assign anything this frame - as that will assign a balloon that couldn't be the first move
		if (_firstBalloon == null)
		{
			return hitBalloon;
		}
		
		//check to see if we're on a different balloon
		if (!hitBalloon.InRange(lastBalloon) || !CheckColors(hitBalloon.balloonColor, lastBalloon.balloonColor))
		{
			
			return lastBalloon;
		}
		
		if (lastBalloon != null && hitBalloon != null && lastBalloon != hitBalloon)
		{
			BalloonLink balloonLink = new BalloonLink(_lastBalloon, hitBalloon);
			
			//check if we're going backwards
			if ((_balloonLinks.Count > 0) && _balloonLinks[(_balloonLinks.Count-1)].IsReversed(balloonLink))
			{
				_balloonLinks[(_balloonLinks.Count-1)].b.Idle();
				_balloonLinks.RemoveAt(_balloonLinks.Count - 1);
				
				return hitBalloon;
			}
			
			if (!LinkExists(balloonLink,true))
			{
				//add the joining linek
				_balloonLinks.Add(balloonLink);

				return hitBalloon;
			}
		}

		return lastBalloon;
	}

	private void DrawLinks()
	{
		if (_balloonLinks.Count > 0)
		{
			Balloon firstBalloon = FindFirstColored(_balloonLinks);
			
			Balloon lastB = null;
			
			//draw the path
			for (int i = 0; i < _balloonLinks.Count; i++)
			{
				Balloon a = _balloonLinks[i].a;
				Balloon b = _balloonLinks[i].b;
				
				lastB = b;
				
				GetToucherLine().Draw(a.targetPosition + a.transform.parent.position, b.targetPosition + b.transform.parent.position, firstBalloon.balloonColor.color);
			}
			
			//draw line to the toucher's finger position
			GetToucherLine().Draw(lastB.targetPosition + lastB.transform.parent.position, transform.position, firstBalloon.balloonColor.color);
		}
		else if (_lastBalloon != null)
		{
			GetToucherLine().Draw(_lastBalloon.targetPosition + _lastBalloon.transform.parent.position, transform.position, _lastBalloon.balloonColor.color);
		}
	}

	private bool CheckForSquares()
	{
		if (_balloonLinks.Count < 2)
		{
			return false;
		}

		List<Balloon> balloons = new List<Balloon>();

		foreach(BalloonLink link in _balloonLinks)
		{
			if ((balloons.IndexOf(link.a) != -1) && balloons.IndexOf(link.a) != balloons.LastIndexOf(link.a))
			{
				return true;
			}

			balloons.Add(link.a);

			if ((balloons.IndexOf(link.b) != -1) && balloons.IndexOf(link.b) != balloons.LastIndexOf(link.b))
			{
				return true;
			}
			
			balloons.Add(link.b);
		}

		BalloonLink firstLink = _balloonLinks[0];
		BalloonLink lastLink = _balloonLinks[_balloonLinks.Count-1];
		
		if (firstLink.a == lastLink.b)
		{
			return true;
		}

		return false;
	}

	private void WiggleBalloons()
	{
		List<Balloon> balloons = new List<Balloon>();
		
		foreach(BalloonLink link in _balloonLinks)
		{
			link.a.Wiggle();
			link.b.Wiggle();
			
			balloons.Add(link.a);
			balloons.Add(link.b);
		}
		
		if (_lastBalloon != null)
		{
			_lastBalloon.Wiggle();
			balloons.Add(_lastBalloon);
		}
	}

	private float _hintTimer = 0f;

	private void DoJoinMode()
	{
		ResetToucherLines ();

		if (scorer.gameOver)
		{
			return;
		}
		
		Balloon hitBalloon = null;

		if (iapPanel != null)
			iapPanel.SetPowerUpMode(StateManager.PowerUp.none);

		if (Input.GetMouseButton(0))
		{
			Vector3 touchPosition = Camera.main.ScreenToWorldPoint(Input.mousePosition);
			touchPosition.z = 0;

			transform.position = touchPosition;
			hitBalloon = CheckHit(touchPosition);

			//make sure touched down on a balloon
			if (iapPanel != null)
			{
				iapPanel.TouchThisFrame(true);
			}
		}
		else
		{
			if (iapPanel != null)
			{
				iapPanel.TouchThisFrame(false);
			}
			
			hitBalloon = null;
			_lastBalloon = null;

			if (_firstBalloon)
			{
				_firstBalloon.Idle();
			}
			_firstBalloon = null;
			
			if (_balloonLinks.Count > 0)
			{
				PopBalloons ();

				//check for first move
                if (_firstMove)
                {
					foreach (Balloon b in balloons)
					{
						#if UNITY_WP8 || UNITY_WINRT
                    	GA.API.Design.NewEvent("levelFirstMove", null, b.gridPosition);
                    	#else
						GA.API.Design.NewEvent("levelFirstMovegoogle", null, b.gridPosition);
						#endif
					}
					_firstMove = false;
                }

				spawner.OnTurnEnd();
			}
			
			//clear lists
			balloons.Clear();
			_balloonLinks.Clear();
			squareMade = false;
		}

		if (iapPanel != null)
		{
			if (hitBalloon != null)
			{
				iapPanel.BalloonHitThisFrame(true);
			}
			else
			{
				iapPanel.BalloonHitThisFrame(false);
			}
		}

		//make sure touching a balloon and the balloon is of a known type
		if ((hitBalloon != null) && CheckType(hitBalloon.type))
		{
			Balloon previousLastBalloon = _lastBalloon;
			
			_lastBalloon = JoinBalloon(_lastBalloon, hitBalloon);
			
			//if it's the first balloon set it
			if(_firstBalloon == null)
			{
				_firstBalloon = _lastBalloon;
			}

			if (_lastBalloon != previousLastBalloon)
			{
				PlayJoinSound(_balloonLinks.Count);
			}

			_hintTimer = 0f;
		}

		_hintTimer += Time.deltaTime;

		if (_hintTimer > 10f)
		{
			spawner.DoHint();

			_hintTimer = 0f;
		}
		
		//if there are links check for squares
		if (_balloonLinks.Count > 0)
		{
			bool squareMadeBefore = squareMade;
			
			squareMade = CheckForSquares();

			if (!squareMadeBefore && squareMade)
			{
				PlayJoinSound(_balloonLinks.Count+1);
				PlayJoinSound(_balloonLinks.Count+2);
			}
		}
		
		DrawLinks();
		
		WiggleBalloons();
	}
	
	void Update()
	{
		if (mode == BalloonToucher.MODE_NORMAL)
		{
			DoJoinMode();
		}
		else
		{
			DoSpecialMode();
		}
	}

	Balloon CheckHit(Vector3 touchPosition)
	{
		foreach(Balloon balloon in spawner.balloons) 
		{
			if (balloon.collider2D.OverlapPoint(touchPosition))
			{
				return balloon;
			}
		}
		
		return null;
	}


}
