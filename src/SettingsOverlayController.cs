/*
 * Drives the settings panel's exit and restore-purchases buttons. Exit hides the panel in overlay
 * mode and loads the main menu in screen mode. Restore hides its button and shows a loading
 * status. When IAPManager reports success or failure, it shows the result and brings the button
 * back.
 */
using UnityEngine;
using System.Collections.Generic;

public class SettingsOverlayController : MonoBehaviour {

    public enum SettingsMode {
        OVERLAY,
        SCREEN
    } 
    
    /// <summary>
    /// Defaults to SCREEN, so exiting loads the main menu unless this is changed to OVERLAY.
    /// </summary>
    public SettingsMode mode = SettingsMode.SCREEN;

    public ButtonWithDelegate exitButton;
    public ButtonWithDelegate restoreButton;
    public GameObject socialConnectButton;

    public RestoreStatus restoreStatus;

	// Use this for initialization
	void Start () {
		exitButton.func = OnExitButtonPressed;
        
        // For this installer name the restore button is hidden and never wired to a handler.
        if (AdsManager.instance.GetInstallerName() == "com.valdefen.android") {
            restoreButton.gameObject.SetActive(false);
        } else {
            restoreButton.func = OnRestoreButtonPressed;
        }
	}

    public void Show() {
        gameObject.SetActive(true);
    }

    public void Hide() {
        gameObject.SetActive(false);
    }

    public void OnRestoreButtonPressed() {
        ShowRestoreLoading();
        
        restoreStatus.ShowLoading();
        // Hidden so a second restore can't start before the first one reports back.
        restoreButton.gameObject.SetActive(false);
        
        IAPManager.instance.RestorePurchases(OnPurchasesRestored, OnPurchasesFailed);
    }
    
    public void OnPurchasesRestored(List<PopIAPData> purchases) {
        restoreStatus.ShowSuccess();
        restoreButton.gameObject.SetActive(true);
    }
    
    public void OnPurchasesFailed(List<PopIAPData> purchases) {
        restoreStatus.ShowFailed();
        restoreButton.gameObject.SetActive(true);
    }

    private void ShowRestoreLoading() {
    }

    public void OnExitButtonPressed() {
        GA.API.Design.NewEvent("settingsXgoogle");
        switch (mode) {
            case SettingsMode.OVERLAY: {
                Hide();
                break;
            }
            case SettingsMode.SCREEN: {
                SceneLoader.instance.LoadLevel("MainMenu", 0.333f);
                break;
            }
        }
    }
}
