/*
 * Drives one balloon on the board grid: its color and material, its health-based ice and frost
 * overlays, its animator states, and its accelerating movement toward a target position relative
 * to its parent. The assigned BalloonSpawner supplies scale, spacing, board offset, particle pool,
 * scorer and grid checks. Pop lowers health through the health setter, which swaps overlays, and
 * the pop animation starts only once health falls below zero. Each frame, UpdateBalloon counts
 * down the animator's delay value and moves the balloon once movementDelay runs out. Creeping
 * chill counts down through OnTurnEnd and spreads in ResolveSpecialConditions.
 */
using UnityEngine;
using System.Collections.Generic;


using Object = UnityEngine.Object;

public class Balloon : MonoBehaviour {

	
	/// <summary>
	/// Current movement speed in units per second. It grows by _acceleration each moving frame up
	/// to _maxSpeed and is reset to zero on arrival.
	/// </summary>
	protected float _speed;

	public int type;
	public Vector3 targetPosition;
	/// <summary>
	/// Cell coordinates; TargetFromGrid multiplies them by spawner.spacing and subtracts
	/// spawner.boardOffset.
	/// </summary>
	public Vector2 gridPosition;

	public const string ANIMATION_POP = "pop";
	public const string ANIMATION_WIGGLE = "wiggle";
	public const string ANIMATION_IDLE = "idle";
	public const string ANIMATION_HINT = "hint";
	public const string ANIMATION_ICED = "iced";
	public const string ANIMATION_ICE_SHATTER = "shatter";
	public const string ANIMATION_ICE_IDLE = "idle";
	public const string ANIMATION_ICE_FADE_IN = "fadein";

	/// <summary>
	/// Codes stored in type; only NORMAL balloons drive the ICED animator flag.
	/// </summary>
	public const int SPECIAL_CLEAR = 1;
	public const int SPECIAL_RAINBOW = 2;
	public const int SPECIAL_STAR = 3;
	public const int SPECIAL_MOON = 4;
	public const int SPECIAL_RAINBOW_STAR = 5;
	public const int SPECIAL_BOMB = 6;
	public const int SPECIAL_BUTTERFLY = 7;
	public const int NORMAL = 0;

	// The spawner's names for the same codes.
	public const int STANDARD_TYPE = NORMAL;
	public const int RAINBOW_POPPER_TYPE = SPECIAL_CLEAR;
	public const int RAINBOW_TYPE = SPECIAL_RAINBOW;
	public const int STAR_TYPE = SPECIAL_STAR;
	public const int POPPER_TYPE = SPECIAL_MOON;
	public const int RAINBOW_BOMB_TYPE = SPECIAL_RAINBOW_STAR;
	public const int BOMB_TYPE = SPECIAL_BOMB;
	public const int BUTTERFLY_TYPE = SPECIAL_BUTTERFLY;

	private SpriteRenderer _spriteRenderer;

	public const string ANIMATION_DELAY = "delay";
	
	public const int IDLE = 0;
	public const int WIGGLE = 1;
	public const int POP = 2;
	public const int HINT = 3;
	
	/// <summary>
	/// Starts at NONE (-1), so the first Idle, Hint, Wiggle or Pop call always passes its state
	/// check and sets the animator.
	/// </summary>
	protected int state = NONE;
	
	private float _acceleration = 8f;
	protected float _maxSpeed = 24f;

	/// <summary>
	/// Health removed per hit by each kind; Pop subtracts whatever popPower it is given.
	/// </summary>
	public const int POPPER_POP_POWER = 2;
	public const int STAR_POP_POWER = 1;
	public const int NORMAL_POP_POWER = 1;
	public const int RAINBOW_POP_POWER = 1;
	/// <summary>
	/// Turns between chill spreads; _creep is reset to this value and lowered by OnTurnEnd.
	/// </summary>
	public const int CREEP_TURN_MAX = 3;
	public int daamge = 1;

	
	public const int NONE = -1;
	/// <summary>
	/// A value of 2 shows ice, 1 shows frost, and 0 or less shows the plain balloon. Write it only
	/// through the health property so the overlays follow.
	/// </summary>
	private int _health;

	public bool isMoving;
	public SpriteRenderer iceSprite;
	public SpriteRenderer frostSprite;

	public SpriteRenderer butterflySprite;

	public BalloonSpawner spawner;

	public SoundPool soundPool;

	protected Animator _animator;
	private float _currentTime;

	/// <summary>
	/// Record that frost or ice was shown, so later transitions play its shatter and count it on
	/// the scorer.
	/// </summary>
	private bool _frostInitialized;
	private bool _iceInitialized;
	/// <summary>
	/// Seconds to wait before moving while away from the target. It is cleared to zero on arrival,
	/// so later moves start at once unless it is reset elsewhere.
	/// </summary>
	public float movementDelay = 0.25f;

	public List<Material> balloonMaterials;

	/// <summary>
	/// Turns left before the creeping chill spreads again.
	/// </summary>
	private int _creep = 0;
	public PooledParticle creepingChill;
	/// <summary>
	/// none means no color has been picked yet; Start then asks the current level for a random one.
	/// </summary>
	protected BalloonColor _balloonColor = BalloonColors.none;
	// Use this for initialization
	void Start () 
	{
		_spriteRenderer = GetComponent<SpriteRenderer>();

		_animator = GetComponentInChildren<Animator>();

		// Jitters top speed and acceleration by up to 0.25 each way, for example a top speed
		// between 23.75 and 24.25, so balloons differ slightly in motion.
		float range = 0.25f;
		_maxSpeed += Random.Range(-range,range);
		_acceleration += Random.Range(-range,range);

		if(balloonColor == BalloonColors.none)
		{
			balloonColor = StateManager.currentLevel.GetRandomColor();
		}
		
		Vector3 scale = transform.localScale;
		
		// The spawner's scale is multiplied in once here, on top of the prefab's own scale.
		scale *= (spawner.scale);
		transform.localScale = scale;
		
		// Hook for subclasses, run after color and scale are set.
		StartBalloon();
	}

	protected virtual void StartBalloon()
	{
	}

	/// <summary>
	/// Sets the ICED flag for normal balloons. When a particle is passed, it attaches that particle
	/// as the creeping chill and starts the spread countdown at CREEP_TURN_MAX.
	/// </summary>
	public void SetIced(bool iced,GameObject iceSpreadsParticle)
	{
		// This may run before Start has cached the animator, so the animator is looked up here as
		// well.
		if(_animator == null)
		{
			_animator = GetComponentInChildren<Animator>();
		}
		if(_animator && type == NORMAL)
		{
			_animator.SetBool(ANIMATION_ICED,iced);
		}

		if(iceSpreadsParticle)
		{
			iceSpreadsParticle.transform.parent = transform;
			iceSpreadsParticle.transform.localPosition = Vector3.zero;
			iceSpreadsParticle.transform.localScale = Vector3.one;
			_creep = CREEP_TURN_MAX;
			creepingChill = iceSpreadsParticle.GetComponent<PooledParticle>();
			creepingChill.transform.parent = transform;
			// Because localPosition was zeroed above, this leaves the chill at local z -5 relative
			// to the balloon.
			creepingChill.transform.localPosition = new Vector3(creepingChill.transform.localPosition.x,creepingChill.transform.localPosition.y,creepingChill.transform.localPosition.z - 5);
		}

	}

	public void SetSpeed(float newSpeed)
	{
		_speed = newSpeed;
	}

	public virtual void Flash()
	{
		GameObject particle = spawner.particlePool.GetParticle("ParticleFlash");
		
		Vector3 pos = transform.position;
		pos.z -=1.0f;
		particle.transform.position = pos;
	}

	/// <summary>
	/// Clears all overlays. It detaches and switches off any creeping chill, shatters the frost if
	/// it was shown and counts that on the scorer, hides the ice and drops ICED.
	/// </summary>
	protected virtual void ShowNormal()
	{
		// Balloons without a frost sprite skip overlay handling; ShowFrost and ShowIce check the
		// same field.
		if(frostSprite == null)
		{
			return;
		}

		if(creepingChill != null)
		{
			// Unparenting keeps the pooled particle from being destroyed along with the balloon in
			// Die.
			creepingChill.transform.parent = null;
			creepingChill.SetAlive(false);
			creepingChill = null;
		}

		if(_frostInitialized)
		{
			Animator animator = frostSprite.GetComponent<Animator>();
			if(animator != null)
			{
				animator.SetBool(ANIMATION_ICE_SHATTER,true);
				animator.SetBool(ANIMATION_IDLE,false);
				animator.SetBool(ANIMATION_ICE_FADE_IN,false);
				spawner.scorer.frostRemoved++;

			}
		}
		iceSprite.gameObject.SetActive(false);
		if(_animator && type == NORMAL)
		{
			_animator.SetBool(ANIMATION_ICED,false);
		}
	}
	/// <summary>
	/// Moves to frost. It shatters the ice first if it was shown and counts that, then shows frost
	/// with its fade-in; AnimationPassthrough.FadeInFinished later clears the fade-in flag.
	/// </summary>
	private void ShowFrost()
	{
		if(frostSprite == null)
		{
			return;
		}

		if(_iceInitialized)
		{
			Animator animator = iceSprite.GetComponent<Animator>();
			animator.SetBool(ANIMATION_ICE_SHATTER,true);
			animator.SetBool(ANIMATION_IDLE,false);
			spawner.scorer.iceShattered++;
		}
		frostSprite.gameObject.SetActive(true);
		_frostInitialized = true;


		Animator ani = frostSprite.GetComponent<Animator>();
		if(ani != null)
		{
			ani.SetBool(ANIMATION_ICE_SHATTER,false);
			ani.SetBool(ANIMATION_IDLE,true);
			ani.SetBool(ANIMATION_ICE_FADE_IN,true);
		}
		if(_animator && type == NORMAL)
		{
			_animator.SetBool(ANIMATION_ICED,true);
		}
	}

	private void ShowIce()
	{
		if(frostSprite == null)
		{
			return;
		}
		frostSprite.gameObject.SetActive(false);
		iceSprite.gameObject.SetActive(true);
		_iceInitialized = true;

		if(_animator && type == NORMAL)
		{
			_animator.SetBool(ANIMATION_ICED,true);
		}
	}

	public int health
	{
		get
		{
			return _health;
		}

		// Example: a hit of power 2 on health 2 gives 0, so ShowFrost then ShowNormal run, and
		// iceShattered and frostRemoved each rise by one. Setting 0 when health is already 0
		// changes nothing.
		set
		{
			int oldHealth = _health;
			_health = value;

			if(_health == 2)
			{
				ShowIce();
			}
			else if(_health == 1)
			{
				ShowFrost();
			}
			else
			{
				if(oldHealth == 1)
				{
					ShowNormal();
				}
				if(oldHealth == 2)
				{
					ShowFrost();
					ShowNormal();
				}
			}
		}
	}


	/// <summary>
	/// True when the two targets are at most spacing.x plus 0.05 apart. With spacing (1,1) the
	/// limit is 1.05, which admits side and vertical neighbors but not diagonals at about 1.41.
	/// </summary>
	public bool InRange(Balloon _lastBalloon)
	{
		if(Vector3.Distance(targetPosition,_lastBalloon.targetPosition) <= spawner.spacing.x + 0.05f)
		{
			return true;
		}

		return false;
	}

	/// <summary>
	/// Nothing here stops _creep below zero, and ResolveSpecialConditions acts only at exactly
	/// zero, so it has to run every turn for the spread to fire.
	/// </summary>
	public void OnTurnEnd()
	{
		_creep--;
	}

	public void ResolveSpecialConditions()
	{
		// Example: after SetIced sets 3, three OnTurnEnd calls reach 0, the spawner chills a
		// neighbor, and the count restarts at 3.
		if(_creep == 0 && creepingChill != null)
		{
			spawner.ChillAdjacentBalloon(this);
			_creep = CREEP_TURN_MAX;
		}
	}

	public virtual BalloonColor balloonColor
	{
		get
		{
			return _balloonColor;
		}

		// Tints the sprite and swaps in the first material whose name contains the color name,
		// ignoring case. With no match, the current material stays.
		set
		{
			_balloonColor = value;
			if(_spriteRenderer == null)
			{
				_spriteRenderer = GetComponent<SpriteRenderer>();
			}
			_spriteRenderer.color = _balloonColor.color;
			Material mat = GetMaterialByName(_balloonColor.name);
			if(mat != null)
			{
				_spriteRenderer.material = mat;
			}
		}
	}

	Material GetMaterialByName(string name)
	{
		foreach(Material mat in balloonMaterials)
		{
			if(mat.name.ToLower().Contains(name.ToLower()))
			{
				return mat;
			}
		}
		return null;
	}

	/// <summary>
	/// Clears pop, wiggle, idle and hint so that only the flag set afterwards is on. Normal
	/// balloons get ICED whenever health is above zero.
	/// </summary>
	protected virtual void ResetAnimation()
	{
		if(_animator == null)
		{
			_animator = GetComponentInChildren<Animator>();
		}
			_animator.SetBool(ANIMATION_POP,false);
			_animator.SetBool(ANIMATION_WIGGLE,false);
			_animator.SetBool(ANIMATION_IDLE,false);
			_animator.SetBool(ANIMATION_HINT,false);
		if(type == NORMAL)
		{
			_animator.SetBool(ANIMATION_ICED,health > 0);
			
		}

	}

	/// <summary>
	/// Example: frost at health 1 hit with power 1 drops to 0, shows the plain balloon and idles. A
	/// plain balloon at 0 hit with power 1 reaches -1 and starts the pop once, with the given
	/// delay.
	/// </summary>
	public virtual void Pop(float delay,int popPower)
	{
		health -= popPower;
		if(health >= 0)
		{
			Idle();
		}
		else
		{
			if(state != POP)
			{
				state = POP;
				ResetAnimation();
				_animator.SetFloat(ANIMATION_DELAY,delay);
				_animator.SetBool(ANIMATION_POP,true);
			}
		}
	}

	public void OnHintAnimEnd()
	{
		Idle();
	}

	public void StarBurst()
	{
		GameObject particle = spawner.particlePool.GetParticle("StarBurst");
		
		Vector3 pos = transform.position;
		pos.z -=1.0f;
		particle.transform.position = pos;
	}

	public void Hint()
	{
		if(state != HINT)
		{
			state = HINT;
			ResetAnimation();
			_animator.SetFloat(ANIMATION_DELAY,0);
			_animator.SetBool(ANIMATION_HINT,true);
		}
	}

	public void Wiggle()
	{
		if(state != WIGGLE)
		{
			state = WIGGLE;
			ResetAnimation();
			_animator.SetFloat(ANIMATION_DELAY,0);
			_animator.SetBool(ANIMATION_WIGGLE,true);
		}
	}
	
	public void Idle()
	{
		if(state != IDLE)
		{
			state = IDLE;
			ResetAnimation();
			_animator.SetFloat(ANIMATION_DELAY,0);
			_animator.SetBool(ANIMATION_IDLE,true);
		}
	}	

	/// <summary>
	/// Destroys the whole balloon object; AnimationPassthrough.Die calls it from an animation
	/// event.
	/// </summary>
	public void Die()
	{
		Destroy(gameObject);
	}


	/// <summary>
	/// Asks the spawner to explode at this position; only normal balloons play the pop sound here.
	/// </summary>
	public virtual void Burst()
	{
		spawner.Explode(transform.position);
		if(type == NORMAL)
		{
			string sound = "POP_BalloonPop_1";
			PlaySound(sound);
		}
	}

	public void PlaySound(string soundName)
	{
		if(soundPool)
		{
			soundPool.PlaySound(soundName);
		}
	}
	/// <summary>
	/// Unlike StarBurst, the particle keeps its own z. One MoonParticle per cell returned by
	/// spawner.FindMoonSpaces is then sent from here toward that cell, tinted with this balloon's
	/// color.
	/// </summary>
	public void MoonBurst()
	{
		GameObject particle = spawner.particlePool.GetParticle("StarBurst");
		
		float oldz = particle.transform.position.z;
		
		Vector3 pos = transform.position;
		pos.z = oldz;
		particle.transform.position = pos;
		
		List<Vector2> activeSpaces = spawner.FindMoonSpaces(gridPosition,1);
		
		foreach(Vector2 loc in activeSpaces)
		{
			GameObject newParticle = spawner.particlePool.GetParticle("MoonParticle");
			
			MoonParticle moonParticle = newParticle.GetComponent<MoonParticle>();
			moonParticle.color = balloonColor.color;
			moonParticle.transform.position = transform.position;
			moonParticle.targetPosition = TargetFromGrid(loc);
		}
	}

	/// <summary>
	/// Copies another balloon's look and type: color through the setter (so the material too),
	/// scale, sprite and animator controller. Health, grid position and state stay as they were.
	/// </summary>
	public virtual void Morph(Balloon target)
	{
		balloonColor = target.balloonColor;
		type = target.type;
		transform.localScale = target.transform.localScale;

		_spriteRenderer = GetComponent<SpriteRenderer>();
		SpriteRenderer targetRenderer = target.GetComponent<SpriteRenderer>();
		_spriteRenderer.sprite = targetRenderer.sprite;

		_animator = GetComponentInChildren<Animator>();
		Animator targetAnimator = target.GetComponentInChildren<Animator>();
		_animator.runtimeAnimatorController = targetAnimator.runtimeAnimatorController;
	}

	
	/// <summary>
	/// Example: grid (2,3) with spacing (1.5,1) and boardOffset (1,1,0) gives (2,2,z), where z is
	/// kept from the current position.
	/// </summary>
	public Vector3 TargetFromGrid()
	{
		Vector2 spacing = spawner.spacing;
		Vector3 v = new Vector3((gridPosition.x * spacing.x),gridPosition.y * spacing.y,transform.position.z);
		v = v - spawner.boardOffset;
		return v; 
	}

	/// <summary>
	/// Same mapping for any cell, but z starts at 0, so the result's z is minus boardOffset.z.
	/// </summary>
	public Vector3 TargetFromGrid(Vector2 grid)
	{
		Vector2 spacing = spawner.spacing;
		Vector3 v = new Vector3((grid.x * spacing.x),grid.y * spacing.y);
		v = v - spawner.boardOffset;
		return v; 
	}
	
	/// <summary>
	/// Searches from row y+1 onward for the first cell the spawner calls valid, and moves there
	/// only if it is unoccupied. Example: from y 2, with y 3 invalid and y 4 valid and free,
	/// gridPosition becomes y 4 and the method returns true.
	/// </summary>
	public bool UpdateGridPosition()
	{
		Vector2 currentGrid = gridPosition;
		Vector2 newGrid = currentGrid;
		
		newGrid.y++;
		
		bool possiblePath = spawner.CheckGridPositionValid(newGrid);
		
		while(!possiblePath)
		{
			// Checks up to y equal to gridHeight. An occupied first valid cell ends the search
			// with false rather than looking further.
			if(newGrid.y < spawner.gridHeight)
			{
				newGrid.y++;
				possiblePath = spawner.CheckGridPositionValid(newGrid);
			}
			else
			{
				possiblePath = false;
				break;
			}
		}

		if(possiblePath)
		{
			if(!spawner.CheckGridPositionOccupied(newGrid))
			{
				gridPosition = newGrid;
				return true;
			}
			
		}
		
		return false;
		
	}

	// Update is called once per frame
	protected virtual void UpdateBalloon () 
	{
		float delay = _animator.GetFloat(ANIMATION_DELAY);
		if(delay > 0)
		{
			delay -= Time.deltaTime;
			_animator.SetFloat(ANIMATION_DELAY,delay);
		}
		// targetPosition is relative to the parent, so the parent's position is added before
		// comparing and moving.
		if(this.transform.position != targetPosition + transform.parent.position)
		{
			isMoving = true;
			movementDelay -= Time.deltaTime;
			if(movementDelay <= 0f)
			{
				transform.position = Vector3.MoveTowards(transform.position,targetPosition + transform.parent.position,_speed * Time.deltaTime);
				if(_speed < _maxSpeed)
					_speed += _acceleration * Time.deltaTime;
			}
			
		}
		else
		{
			_speed = 0f;
			movementDelay = 0.0f;
			isMoving = false;
		}
		_currentTime += Time.deltaTime;
	}

	void Update()
	{
		UpdateBalloon();
	}
}
