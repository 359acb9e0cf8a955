/*
 * Button for one power-up type. It shows locked, normal or selected sprites and pulses once when
 * its power-up is newly unlocked. On click it either arms BalloonToucher in power-up mode or, when
 * none are left, opens a purchase overlay. IAPPanel.currentButton records the last clicked button
 * so that the next click can reset its look.
 */
using UnityEngine;

public class PowerUpButton : MonoBehaviour {

	public BalloonToucher balloonToucher;
    public IAPPanel iapPanel;
    public IAPPanelButton iapPanelButton;
	public TextMesh countText;
	public TextMesh shadow;
	public GameObject starBurst;
	public BalloonSpawner spawner;
    public PurchasePowerupOverlayController purchaseOverlay;
	public StateManager.PowerUp type;
    public Sprite disabledSprite;
    public Sprite selectedSprite;
    public Sprite normalSprite;
    [HideInInspector]
    public Animator anim;
	/// <summary>
	/// Set only when the wand is newly unlocked on level 6; it is used up on the first selection.
	/// </summary>
	private bool wandTutorial = false;

	void Start () {
        // Locked buttons show the disabled sprite and hide their count text and shadow.
        bool locked = StateManager.GetPowerUpLocked(type);
        if (locked)
        {
            gameObject.GetComponent<SpriteRenderer>().sprite = disabledSprite;
            countText.gameObject.SetActive(false);
            shadow.gameObject.SetActive(false);
        }
        anim = gameObject.GetComponent<Animator>();
		// newPowerUp is reset after pulsing, so the pulse plays once. For the wand this happens
		// only on level 6; on other levels the flag is left as it is.
		if (StateManager.newPowerUp == type && anim) {
            if (type == StateManager.PowerUp.wand)
            {
                if (StateManager.currentLevel != null && StateManager.currentLevel.number == 6) {
        			wandTutorial = true;
    				anim.Play("pulse");
                    iapPanelButton.Animate();
    				StateManager.newPowerUp = StateManager.PowerUp.none;
        		}
            } else
            {
                anim.Play("pulse");
                iapPanelButton.Animate();
                StateManager.newPowerUp = StateManager.PowerUp.none;
            }
		}
    }

	void Update () {
	}
	
	void OnMouseUp(){
		int count = StateManager.GetPowerUpCount(type);
		
		// reset the current button if there is one
        if (iapPanel.currentButton != null)
        {
			// Restores the previous button to idle with its locked or normal sprite, including
			// this button when it is clicked again.
			iapPanel.currentButton.anim.Play("idle");
            bool locked = StateManager.GetPowerUpLocked(iapPanel.currentButton.type);
            if (locked)
            {
                iapPanel.currentButton.gameObject.GetComponent<SpriteRenderer>().sprite = iapPanel.currentButton.disabledSprite;
            }
            else
            {
                iapPanel.currentButton.gameObject.GetComponent<SpriteRenderer>().sprite = iapPanel.currentButton.normalSprite;
            }
            
		}
		
        // prevent players from rapidly triggering different power ups
        iapPanel.Lock(0.2f);
        // Set before branching, so a click with zero count still becomes the current button.
        iapPanel.currentButton = this;


        // With none left, the overlay opens and the toucher is disabled and reset to normal mode;
        // for the one installer name checked here, nothing else happens.
        if (count < 1)
        {
            if (AdsManager.instance.GetInstallerName() != "com.valdefen.android")
            {
                purchaseOverlay.SetType(type);
                purchaseOverlay.Show();
                balloonToucher.gameObject.SetActive(false);
                balloonToucher.powerUpType = StateManager.PowerUp.none;
                balloonToucher.mode = BalloonToucher.MODE_NORMAL;
            }
        }
        else if (balloonToucher.mode != BalloonToucher.MODE_POWER_UP || balloonToucher.powerUpType != type)
        {
			// Reached only when at least one is owned and this type is not already armed; a repeat
			// click leaves the toucher armed and applies only the reset above.
			balloonToucher.mode = BalloonToucher.MODE_POWER_UP;
			balloonToucher.powerUpType = type;
            gameObject.GetComponent<SpriteRenderer>().sprite = selectedSprite;
			// The burst clone sits one unit closer on z, with its particles at 0.7 times the size
			// and half the speed.
			GameObject burst = (GameObject)Instantiate(starBurst);
			burst.SetActive(true);
			burst.transform.position = gameObject.transform.position + new Vector3(0, 0, -1);
			burst.particleSystem.startSize *= 0.7f;
			burst.particleSystem.startSpeed *= 0.5f;
			if (anim) {
                anim.Play("iapButton_selected");
            }
			// The tutorial hint fires once, then wandTutorial is cleared and the toucher is
			// re-enabled.
			if (wandTutorial && spawner != null) {
				spawner.HintOnBalloon(2, 5);
				wandTutorial = false;
				if (balloonToucher) {
					balloonToucher.enabled = true;
				}
			}
		}
		
	}

	/// <summary>
	/// Returns the button to idle, choosing the disabled or normal sprite from its current lock
	/// state.
	/// </summary>
	public void StopAnimator(){
		if (anim) {
            anim.Play("idle");
        }
        bool locked = StateManager.GetPowerUpLocked(type);
        if (locked)
        {
            gameObject.GetComponent<SpriteRenderer>().sprite = disabledSprite;
        }
        else
        {
            gameObject.GetComponent<SpriteRenderer>().sprite = normalSprite;
        }
    }

}
