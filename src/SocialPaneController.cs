/*
 * Fills a leaderboard pane for the current level. Start seeds the list with the local player's
 * stored highscore, shows the connected or unconnected state and blanks every row. If the player
 * is authenticated, it also requests the level's scores from CustardFace. Incoming entries merge
 * by social id into _highscores. ShowHighscores sorts them, fills as many rows as there are name
 * fields and requests portraits, which OnProfilePictureRecieved turns into sprites.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;
using Facebook.MiniJSON;
using UnityEngine.Advertisements;

public class SocialPaneController : MonoBehaviour {

    public List<SocialPortrait> portraits;
    public List<TextMesh> scoreText;
    public List<TextMesh> rankText;
    public List<TextMesh> names;
    
    public GameObject connectedState;
    public GameObject unconnectedState;
    
    /// <summary>
    /// Created on the first AddHighscore. It holds at most one entry per non-empty social id.
    /// </summary>
    private List<HighscoreVM> _highscores;
    
    private MemberVM _me;
    private int _highscore;

    // Use this for initialization
    void Start () {
        _highscore = 0;
        if (StateManager.currentLevel != null) {
            _highscore = StateManager.currentLevel.highscore;
        }
        
        if (CustardFace.Instance.me != null) {
            _me = CustardFace.Instance.me;
            // If the stored highscore is zero, AddHighscore drops this entry, so the local player
            // only appears once the server returns them.
            AddHighscore(new HighscoreVM(_me.socialId, 0, _highscore));
        }

        connectedState.SetActive(false);
        unconnectedState.SetActive(false);
        if (CustardFace.Instance.IsAuthenticated()) {
            connectedState.SetActive(true);
        } else {
            unconnectedState.SetActive(true);
        }

        foreach (TextMesh score in scoreText) {
            score.text = string.Empty;
        }
        foreach (TextMesh name in names) {
            name.text = string.Empty;
        }
        foreach (TextMesh rank in rankText) {
            rank.text = string.Empty;
        }

        if (_me != null) {
            ShowHighscores();
        }
        if (CustardFace.Instance.IsAuthenticated() && StateManager.currentLevel != null) {
            CustardFace.Instance.RequestHighscoresForLevel(StateManager.NumberToLevelName(StateManager.currentLevel.number), OnRequestHighscores);
        }
    }
    
    private void AddHighscore(HighscoreVM highscore) {
        if (_highscores == null) {
            _highscores = new List<HighscoreVM>();
        }
        
        // Entries with no positive score are never listed.
        if (highscore == null || highscore.score <= 0) {
            return;
        }
        
        foreach (HighscoreVM h in _highscores) {
            // Entries with an empty id never merge, so each one is added as a separate row.
            if (!string.IsNullOrEmpty(highscore.socialId) && h.socialId == highscore.socialId) {
                h.Merge(highscore);
                return;
            }
        }
        _highscores.Add(highscore);
    }
    
    private void OnRequestHighscores(CustardFaceEvent e) {
        if (e.success) {
            // The response is read as a JSON array of objects, each turned into one HighscoreVM.
            var json = Json.Deserialize(e.data as string);
            if (json != null) {
                List<object> array  = json as List<object>;
                foreach (object o in array) {
                    Dictionary<string, object> data = o as Dictionary<string, object>;
                    HighscoreVM highscore = new HighscoreVM(data);
                    AddHighscore(highscore);
                }
            }
            ShowHighscores();
        }
    }
    
    private void ShowHighscores() {
        if (_highscores == null || _highscores.Count == 0) {
            return;
        }
        
        // Sorted highest first, and LINQ ordering keeps tied scores in their list order.
        List<HighscoreVM> highscores = _highscores.OrderByDescending(h => h.score).ToList();
        
        List<MemberVM> memberVMList = new List<MemberVM>();
        // The row count is limited by names. scoreText, rankText and portraits need at least that
        // many entries.
        int max = Mathf.Min(highscores.Count, names.Count);
        for (int i = 0; i < max; i++) {
            MemberVM member = CustardFace.Instance.GetMemberById(highscores[i].socialId);
            // Places are 1-based, so the top score is ranked 1.
            highscores[i].place = i+1;
            
            scoreText[i].text = highscores[i].score.ToString("N0");
            rankText[i].text = highscores[i].place.ToString("N0");
            
            if (member != null) {
                names[i].text = member.DisplayName();
                portraits[i].member = member;
                memberVMList.Add(member);
            } else {
                // A row filled earlier may now hold a player not known here.
                names[i].text = string.Empty;
                portraits[i].member = null;
                portraits[i].SetSprite(null);
            }
        }
        // Only members known to CustardFace are sent for pictures.
        CustardFace.Instance.RequestProfilePictures(memberVMList, OnProfilePictureRecieved);
    }

    private void OnProfilePictureRecieved(MemberVM member) {
        foreach (SocialPortrait portrait in portraits) {
            // Matches the portrait by member reference and updates only the first match.
            if (portrait != null && portrait.member == member && portrait.member.profileImage != null) {
                Texture2D tex = portrait.member.profileImage;
                int width = tex.width;
                int height = tex.height;
                
                Sprite sprite = Sprite.Create(
                                portrait.member.profileImage,
                                new Rect(0, 0, width, height),
                                new Vector2(0.5f, 0.5f)
                            );
                portrait.SetSprite(sprite);
                
                Vector3 scale = portrait.transform.localScale;
                // Scales the portrait so the texture fits a 160-pixel width. Example: a 320-wide
                // picture halves the current scale.
                float ratio = 160f / width;
                portrait.transform.localScale = scale * ratio;
                break;
            }
        }
    }
    
    // Update is called once per frame
    void Update () {

    }
}
