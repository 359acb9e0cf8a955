/*
 * Runs the CustardFace singleton as a chain of callbacks. Once initialized, it opens a session,
 * then asks for Facebook friends, then for game friends, logging each result. The friends handler
 * logs the friends who are playing and requests profile pictures for the player and those friends.
 * It also fetches highscores for one level and submits a score to it. Each picture that arrives
 * becomes a sprite on a new scene object.
 */
using UnityEngine;
using System.Collections.Generic;
using Facebook.MiniJSON;

public class CustardFaceTester : MonoBehaviour {

	protected string _custardFaceServerURL = "https://face.game-server.example/api";
	protected string _gameID = "YOUR_GAME_ID";
	// Use this for initialization
	void Start () {
		CustardFace.Instance.IsAuthenticated ();
	}

	void OnCustardFaceInitialized () {
		CustardFace.Instance.OpenSession(OnSessionOpened);
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	void OnSessionOpened(CustardFaceEvent e) {
		Debug.Log (e.success);
		Debug.Log (e.error);

		CustardFace.Instance.RequestFacebookFriends();
	}
	
	void OnFacebookFriendsRequested(CustardFaceEvent e) {
		if (e.success) {
			Debug.Log("facebook friends retrieved");
			CustardFace.Instance.UpdateGameFriends(OnGameFriendsUpdated);
		}	
	}

	void OnGameFriendsUpdated(CustardFaceEvent e){
		Debug.Log (e.success);
		Debug.Log (e.data);
	}

	void OnRequestHighscores(CustardFaceEvent e){
		Debug.Log (e.data);
	}

	void OnFriendsRequested(CustardFaceEvent e) {
		Debug.Log ("hey friend, here's your friends:");
		for (int i=0; i<CustardFace.Instance.GetCurrentlyPlayingFacebookFriendsCount(); i++) {
			Debug.Log(CustardFace.Instance.gameFriends[i]);
		}

		Debug.Log (string.Format("it looks like you have {0} friends!", CustardFace.Instance.GetCurrentlyPlayingFacebookFriendsCount()));

		// The player's own member goes first, so their picture is requested along with the
		// friends' pictures.
		List<MemberVM> members = new List<MemberVM> ();
		members.Add (CustardFace.Instance.me);
		members.AddRange (CustardFace.Instance.gameFriends);


		CustardFace.Instance.RequestProfilePictures (members, OnProfilePictureRetrieved);

		CustardFace.Instance.RequestHighscoresForLevel ("Pop 001", OnRequestHighscores);
		CustardFace.Instance.SubmitHighscoreForLevel ("Pop 001", 100);
	}

	void OnProfilePictureRetrieved(MemberVM member) {
		// The sprite covers a PROFILE_SIZE square (160 by 160 pixels) from the texture's
		// bottom-left corner, with its pivot at the centre. This needs profileImage to be set
		// already and to be at least that size.
		Sprite sprite = Sprite.Create (member.profileImage, new Rect (0, 0, MemberVM.PROFILE_SIZE, MemberVM.PROFILE_SIZE), new Vector2 (0.5f, 0.5f));
		GameObject go = new GameObject ("profile image " + member.name);
		SpriteRenderer sr = go.AddComponent<SpriteRenderer> ();
		sr.sprite = sprite;
	}
}
