/*
 * Fills the fail screen's score and star display from the current level's stored result when the
 * scene starts. If StateManager.currentLevel is null, every field keeps the values set in the
 * scene.
 */
using UnityEngine;

public class FailScreenController : MonoBehaviour {

    public TextMesh scoreValue;
    public TextMesh scoreValueShadow;

    public GameObject oneStar;
    public GameObject twoStar;
    public GameObject threeStar;

    public GameObject nextButton;

    void Start () {
        if (StateManager.currentLevel != null) {
            // N0 adds group separators and drops decimals; under an en-US culture, a score of
            // 12345 becomes "12,345".
            string scoreString = string.Format("{0:N0}", StateManager.currentLevel.lastScore);
            
            scoreValue.text = scoreString;
            scoreValueShadow.text = scoreString;

            // Only the exact values 1, 2 and 3 activate a star object, so 0 or anything above 3
            // shows none. Nothing here deactivates objects.
            if (StateManager.currentLevel.stars == 1) oneStar.SetActive(true);

            if (StateManager.currentLevel.stars == 2) twoStar.SetActive(true);

            if (StateManager.currentLevel.stars == 3) threeStar.SetActive(true);
        }
    }
}
