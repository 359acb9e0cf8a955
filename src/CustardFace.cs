/*
 * Wraps the Facebook SDK and a game backend into one sign-in and social layer. CSFacebook handles
 * the Facebook side: it starts the SDK, logs in, reads the player's id and name, pages through the
 * friend list and opens the request dialog. CustardFace is a lazily created singleton that owns a
 * CSFacebook and a LocalStore. Once Facebook init completes, it chains profile lookup, server
 * registration, friend upload and game-friend download, with each step starting from the previous
 * step's callback. Later calls for rewards, highscores and friend actions need the stored
 * registration and only log when it is absent.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.IO;
using Facebook.MiniJSON;

/// <summary>
/// Each request kind keeps a single callback field. If a second request of the same kind starts
/// before the first answers, it replaces the callback, and both answers go to the newer one.
/// </summary>
public class CSFacebook
{
	public delegate void ProfileRetrievedCallback(CustardFaceEvent e);
	public delegate void FacebookAuthenticatedCallback(CustardFaceEvent e);
	public delegate void FacebookFriendsRequestedCallback(CustardFaceEvent e);
	public delegate void AskFriendsSuccessful(CustardFaceEvent e);
	public delegate void FacebookInitCompleteCallback();
	
	private ProfileRetrievedCallback                    _onProfileRetrieved;
	private FacebookAuthenticatedCallback   _onFacebookAuthenticated;
	private FacebookFriendsRequestedCallback    _onFacebookFriendsRequested;
	private AskFriendsSuccessful                    _onAskFriendsSuccessful;
	private FacebookInitCompleteCallback    _onFacebookInitComplete;
	/// <summary>
	/// _socialId and _fullName stay null until a profile request succeeds. _friendsSocialIds is
	/// replaced by a new list at the start of every friend request and is filled page by page.
	/// </summary>
	private string                                                  _socialId;
	private string                                                  _fullName;
	private List<string>                                    _friendsSocialIds;
	/// <summary>
	/// Sent as the limit parameter of the first friends query only; later pages follow the next
	/// link from the server's paging data.
	/// </summary>
	private int                                                   friendRequestLimit = 1000;
	/// <summary>
	/// FB.Init is started here, so constructing this object is what starts the SDK. The stored init
	/// callback runs from OnInitComplete when the SDK reports completion.
	/// </summary>
	public CSFacebook(FacebookInitCompleteCallback onFacebookInitComplete)
	{
		_onFacebookInitComplete = onFacebookInitComplete;
		_friendsSocialIds = new List<string>();
		FB.Init(new Facebook.InitDelegate(OnInitComplete));
	}
	
	public string socialId
	{
		get { return _socialId; }
	}
	
	public void OnInitComplete()
	{
		_onFacebookInitComplete();
	}
	
	public string AccessToken()
	{
		return FB.AccessToken;
	}
	
	/// <summary>
	/// Returns the live list, not a copy. A later RequestFacebookFriends swaps in a new list, while
	/// anyone holding this reference keeps the old one.
	/// </summary>
	public List<string> FriendIDs()
	{
		return _friendsSocialIds;
	}
	
	/// <summary>
	/// Asks the Graph API for only id and name using the current token. The answer comes back
	/// through OnProfileRetrieved.
	/// </summary>
	public void RequestProfile(ProfileRetrievedCallback onProfileRetrieved)
	{
		Debug.Log("Requesting Profile from facebook");
		                
		_onProfileRetrieved = onProfileRetrieved;
		if(IsFacebookAuthenticated()) {
			string getMeUrl = "https://graph.facebook.com/me?access_token=" + AccessToken() + "&fields=id,name";
			WebAPIRequest request = WebAPIRequest.Create(getMeUrl, new WebAPIRequest.WebAPIRequestCallback(OnProfileRetrieved));
			request.Load();
		} else {
			Debug.Log("Requesting Profile from facebook failed: user not athenticated");
		}
	}
	
	/// <summary>
	/// On success the id and name are cached for the socialId property and later log lines. The
	/// event passed on carries no profile data, so callers read socialId afterwards.
	/// </summary>
	private void OnProfileRetrieved(CustardFaceEvent e)
	{
		Dictionary<string, object> profile = Json.Deserialize(e.data as string) as Dictionary<string, object>;
		Debug.Log("profile retrieved: " + profile);
		
		if(e.success) {
			_socialId = profile["id"] as string;
			_fullName = profile["name"] as string;
			Debug.Log("Retrieved facebook profile for " + _fullName);
			_onProfileRetrieved(new CustardFaceEvent(true, string.Empty, null));
		} else {
			Debug.Log("Retrieval of facebook profile failed: " + e.error);
			_onProfileRetrieved(new CustardFaceEvent(false, e.error, null));
		}
	}
	
	/// <summary>
	/// Needs both a logged-in SDK state and a non-empty token; a logged-in session with an empty
	/// token counts as not authenticated.
	/// </summary>
	public bool IsFacebookAuthenticated()
	{
		return FB.IsLoggedIn && !string.IsNullOrEmpty(FB.AccessToken);
	}
	
	public void AuthenticateWithFacebook(FacebookAuthenticatedCallback onFacebookAuthenticated)
	{
		Debug.Log("Authenticating with facebook");
		_onFacebookAuthenticated = onFacebookAuthenticated;
		FB.Login("user_friends", new Facebook.FacebookDelegate(OnFacebookLoggedIn));
	}
	
	/// <summary>
	/// The SDK result object is not inspected. Success comes from FB.IsLoggedIn at callback time,
	/// and the token travels as the event data.
	/// </summary>
	public void OnFacebookLoggedIn(FBResult result)
	{
		Debug.Log("Facebook login completed, logged in: " + FB.IsLoggedIn);

        CustardFaceEvent loginEvent = new CustardFaceEvent(FB.IsLoggedIn);
        loginEvent.data = FB.AccessToken;
		_onFacebookAuthenticated(loginEvent);
	}
	
	/// <summary>
	/// The list is reset before the first page so ids from an earlier run never mix with new ones.
	/// Completion is reported by OnFacebookFriendsRecieved once paging ends.
	/// </summary>
	public void RequestFacebookFriends(FacebookFriendsRequestedCallback onFacebookFriendsRequested)
	{
		Debug.Log("Requesting friends from facebook");
		
		_friendsSocialIds = new List<string>();
		_onFacebookFriendsRequested = onFacebookFriendsRequested;
		if(IsFacebookAuthenticated()) {
			string getFriendsUrl = "https://graph.facebook.com/me/friends?limit=" + friendRequestLimit.ToString() + "&fields=id,name&access_token=" + AccessToken();
			RequestNextFriendPage(getFriendsUrl);
		} else {
			Debug.Log("Requesting friends from facebook failed: user not authenticated");
		}
	}
	
	/// <summary>
	/// Opens the request dialog to the player's friends. The friends chosen there reach the callback
	/// as a list of ids; a cancelled or failed dialog reports failure.
	/// </summary>
	public void ShowAskFriendsPopup(string title, string message, AskFriendsSuccessful onAskFriendsSuccessful)
	{
		_onAskFriendsSuccessful = onAskFriendsSuccessful;
		FB.AppRequest(message, null, null, null, null, string.Empty, title, new Facebook.FacebookDelegate(OnAppRequestCompleted));
	}
	
	/// <summary>
	/// Success requires the dialog's JSON answer to contain a to list. Its entries are cast to
	/// strings one by one into the event data.
	/// </summary>
	private void OnAppRequestCompleted(FBResult result)
	{
		Dictionary<string, object> response = Json.Deserialize(result.Text) as Dictionary<string, object>;
		object to = null;
		if(string.IsNullOrEmpty(result.Error) && response != null && response.TryGetValue("to", out to)) {
			List<string> friendIds = new List<string>();
			foreach(object friendId in to as List<object>) {
				friendIds.Add(friendId as string);
			}
			_onAskFriendsSuccessful(new CustardFaceEvent(true, string.Empty, friendIds));
		} else {
			_onAskFriendsSuccessful(new CustardFaceEvent(false, result.Error));
		}
	}
	
	private void RequestNextFriendPage(string graphUrl)
	{
		Debug.Log("Request page of friends from facebook");
		WebAPIRequest request = WebAPIRequest.Create(graphUrl, new WebAPIRequest.WebAPIRequestCallback(OnFacebookFriendsRecieved));
		request.Load();
	}
	
	/// <summary>
	/// Returns null both for a missing key and for a key mapped to null, so callers cannot tell the
	/// two apart.
	/// </summary>
	private object GetValue(Dictionary<string, object> dict, string key)
	{
		object val;
		if(dict.TryGetValue(key, out val)) {
			return val;	
		}
		
		return null;
	}
	
	/// <summary>
	/// Each page appends its ids, then either requests the next link or reports completion. For
	/// example, with the limit of 1000 and 2500 friends, the pages add 1000, 1000 and 500 ids.
	/// Paging stops at the first page that is empty or has no next link. The success event carries
	/// no data; ids are read through FriendIDs.
	/// </summary>
	private void OnFacebookFriendsRecieved(CustardFaceEvent e)
	{
		Debug.Log("Facebook friends received");
		Dictionary<string, object> root = Json.Deserialize(e.data as string) as Dictionary<string, object>;
		
		if(e.success) {
			object data = GetValue(root, "data");
			if(data != null) {
				List<object> friendsData = data as List<object>;
				
				Dictionary<string, object> paging = null;
				object pagingDictionary = GetValue(root, "paging");
				if(pagingDictionary != null) {
					paging = pagingDictionary as Dictionary<string, object>;
				}
					
                for(int i = 0; i < friendsData.Count; i++)
                {
					Dictionary<string, object> profile = friendsData[i] as Dictionary<string, object>;
					Debug.Log("Hello Friend: " + profile["name"]);
					_friendsSocialIds.Add(profile["id"] as string);
                }
				
				if(friendsData.Count > 0 && paging != null && GetValue(paging, "next") != null) {
					RequestNextFriendPage(paging["next"] as string);
				} else {
					Debug.Log(string.Format("Retrieved {0} facebook friends for {1}", _friendsSocialIds.Count, _fullName));
					_onFacebookFriendsRequested(new CustardFaceEvent(true));
				}
			}
		} else {
			Debug.Log("Retrieval of facebook friends failed: " + e.error);
			_onFacebookFriendsRequested(new CustardFaceEvent(false, e.error, null));
		}
	}
}

/// <summary>
/// Result carrier used by every callback here: a success flag, error text (empty by default) and an
/// untyped payload whose type depends on the sender.
/// </summary>
public class CustardFaceEvent
{
	public bool success;
	public string error;
	public object data;
	
	public CustardFaceEvent(bool _success, string _error = "", object _data = null)
	{
		success = _success;
		error = _error;
		data = _data;
	}
}

/// <summary>
/// Singleton facade over sign-in, registration, friends, highscores, rewards and profile pictures.
/// All server URLs are built from _custardFaceURL.
/// </summary>
public class CustardFace
{
	public delegate void RequestRewardsCallback(CustardFaceEvent e);
	public delegate void UpdateGameFriendsCallback(CustardFaceEvent e);
	public delegate void RequestGameLevelsCallback(CustardFaceEvent e);
	public delegate void OpenedSessionCallback(CustardFaceEvent e);
	public delegate void FireAndForgetCallback(CustardFaceEvent e);
	public delegate void RequestHighscoresCallback(CustardFaceEvent e);
	public delegate void ProfilePictureRetrievedCallback(MemberVM profile);
	
	public const int ACTION_INVITE = 0;
	public const int ACTION_ASK = 1;
	
    protected const string CUSTARD_FACE_URL = "https://face.api.example/api";
   
    protected const string GAME_ID = "YOUR_GAME_ID";
	
	private static bool	_initialized = false;
	private static string _custardFaceURL;
	private static CSFacebook _csFacebook;
	private static string _gameID;
	private UpdateGameFriendsCallback	_onUpdateGameFriends;
	private OpenedSessionCallback _onOpenedSession;
	private RequestGameLevelsCallback _onRequestGameLevels;
	private RequestHighscoresCallback _onRequestHighscores;
	private RequestRewardsCallback _onRequestRewards;
	
	private static LocalStore _store;
	private ImageRequest _profileImageRequest;
	private int _profileIndex;
	/// <summary>
	/// _profileQueue holds members waiting for pictures, and _profileIndex points at the one being
	/// loaded. The queue is kept across calls and only grows.
	/// </summary>
	private List<MemberVM> _profileQueue = null;
	private ProfilePictureRetrievedCallback _onProfilePictureRetrieved;
	
    private CustardFace() 
	{
		gameFriends = new List<MemberVM>();
    }
	
	private static CustardFace _instance = null;
	/// <summary>
	/// The first access builds the object and only then calls Create. Because _instance is already
	/// assigned, Instance used inside Create returns this same object rather than building another.
	/// Create's exception for a second call is never reached through this getter, since Create runs
	/// only while _instance is null.
	/// </summary>
	public static CustardFace Instance
	{
		get
		{
			if(_instance == null)
			{
				_instance = new CustardFace();
				Create(CUSTARD_FACE_URL, GAME_ID);
			}
			    
			return _instance;
		}
	}
	
	public MemberVM me;
	public List<MemberVM> gameFriends;
	
	/// <summary>
	/// Performs the whole start-up: it stores the backend URL and game id, opens the local store
	/// for that game id and creates CSFacebook, whose init completion starts OpenSession.
	/// </summary>
	private static void Create(string custardFaceURL, string gameID)
    {
		if(!_initialized)
		{
			_initialized = true;
			
			_custardFaceURL = custardFaceURL;
			_gameID = gameID;
			
			_store = new	LocalStore(gameID);
			_csFacebook = new CSFacebook(new CSFacebook.FacebookInitCompleteCallback(Instance.OnFacebookInitalized));
		}
		else
		{
			throw new Exception("Custard Face has already been initialized; use CustardFace.instance to get instance");
		}
    }
	
	/// <summary>
	/// First link of the automatic chain: init, OpenSession, Facebook friend fetch, friend upload,
	/// then game-friend download.
	/// </summary>
	private void OnFacebookInitalized()
	{
		OpenSession(new CustardFace.OpenedSessionCallback(OnOpenedSession));
	}
	
	/// <summary>
	/// Only a successful session continues to the Facebook friend request; a failed one ends the
	/// automatic chain with no further callback.
	/// </summary>
	private void OnOpenedSession(CustardFaceEvent e)
	{
		if(e.success) {
			RequestFacebookFriends();
		}
	}
	
	/// <summary>
	/// The upload uses the ids CSFacebook has just collected. OnGameFriendsUpdated then downloads
	/// the game friends.
	/// </summary>
	private void OnFacebookFriendsRequested(CustardFaceEvent e)
	{		
		if(e.success) {
			Debug.Log("facebook friends retrieved");
			Instance.UpdateGameFriends(new CustardFace.UpdateGameFriendsCallback(OnGameFriendsUpdated));	
		}
	}
	
	/* Login ***************************************/
	
	public void Login(OpenedSessionCallback onOpenedSession)
	{
		// Shares _onOpenedSession with OpenSession, so whichever call ran last receives the
		// result. This path runs login, profile and registration and stops there; it does not
		// fetch friends.
		_onOpenedSession = onOpenedSession;
		_csFacebook.AuthenticateWithFacebook(new CSFacebook.FacebookAuthenticatedCallback(OnFacebookAuthenticated));
	}
	
	/* Retrieve Rewards ***************************************/
	public void RequestRewards(RequestRewardsCallback onRequesetRewards)
	{
		// The callback is stored first but only runs when a registration exists. The request is
		// sent with the stored registration.
		_onRequestRewards = onRequesetRewards;
		if(_store.registration != null)
		{
			Debug.Log("Requesting rewards for user " + _store.registration.memberName);
			RewardRequester requester = new RewardRequester(_custardFaceURL, _store.registration);
			requester.requestRewards(new RewardRequester.RewardsReceivedCallback(onRewardsReceived));
		}
		else
		{
			Debug.Log("requesting rewards failed: registration is null");
		}
	}
	
	/// <summary>
	/// Logs the outcome and passes the requester's event on unchanged, so the caller is called for
	/// both success and failure.
	/// </summary>
	private void onRewardsReceived(CustardFaceEvent e)
	{
		if(e.success)
		{
			Debug.Log("Rewards retrieved successfully");
		}
		else
		{
			Debug.Log("Request Rewards failed: " + e.error);
		}
		
		_onRequestRewards(e);
	}
	
	/* Ask Friends ***********************************************/
	
	public void ShowInviteFriendsPopup(string title, string message)
	{
		// Opens the same dialog as ShowAskFriendsPopup; the chosen ids are sent to the server with
		// ACTION_INVITE instead of ACTION_ASK.
		_csFacebook.ShowAskFriendsPopup(title, message, new CSFacebook.AskFriendsSuccessful(OnInviteFriendsSuccessful));
	}
	
	/// <summary>
	/// A cancelled or failed dialog is ignored here. Server failures only reach the log through
	/// OnFireAndForgetWebAPIRequest.
	/// </summary>
	private void OnInviteFriendsSuccessful(CustardFaceEvent e)
	{
		if(e.success) {
			Debug.Log("friends invited success");
			List<string> inviteFriends = e.data as List<string>;
			
			if(_store.registration != null)
			{
				GameFriendsActionRequester requester = new GameFriendsActionRequester(_custardFaceURL, _store.registration, inviteFriends, CustardFace.ACTION_INVITE);
				requester.InviteGameFriends(new GameFriendsActionRequester.ActionRequestedCallback(OnFireAndForgetWebAPIRequest));
			}
			else
			{
				Debug.Log("action request failed: registration is null");
			}
		}
	}
	
	/* Request Registration ***************************************/
	
	public void OpenSession(OpenedSessionCallback onOpenedSession)
	{
		Debug.Log("Opening CustardFace Session");
		
		_onOpenedSession = onOpenedSession;
		// When authenticated, OnProfileRetrieved delivers the registration result; otherwise the
		// failure is delivered right away.
		CustardFaceEvent e = new CustardFaceEvent(true);
		if(_csFacebook.IsFacebookAuthenticated()) {
			Debug.Log("Facebook is authenticated");
			_csFacebook.RequestProfile(new CSFacebook.ProfileRetrievedCallback(OnProfileRetrieved));
		} else {
			e.success = false;
			e.error = "Facebook not authenticated";
			_onOpenedSession(e);
		}
	}
	
	/// <summary>
	/// A server registration is requested when none is stored or the stored one belongs to another
	/// Facebook id, for example after switching accounts. Otherwise the stored one is reused with
	/// no network call.
	/// </summary>
	private void OnProfileRetrieved(CustardFaceEvent e)
	{		
		if(e.success) {
			if(_store.registration == null || _store.registration.socialId != _csFacebook.socialId) {
				RegistrationRequester registrationRequester = new RegistrationRequester(_custardFaceURL,
					_csFacebook.socialId,
					_gameID,
					_csFacebook.AccessToken());
				
				Debug.Log("Requesting Registration for social id " + _csFacebook.socialId);
				registrationRequester.Request(new RegistrationRequester.RegistrationRetrievedCallback(OnRegistrationRetrieved));
			} else {
				Debug.Log("Registration exists locally for " + _store.registration.memberName);
				LoadMe(_store.registration);
				_onOpenedSession(new CustardFaceEvent(true));
			}
		} else {
			Debug.Log("Retrieval of facebook profile failed: " + e.error);
			_onOpenedSession(new CustardFaceEvent(false, e.error));
		}
	}
	
	private void OnRegistrationRetrieved(CustardFaceEvent e)
	{
		if(e.success) {
			// This check must run before the registration is stored below. It grants the one-time
			// join reward (one extra wand, the congrats overlay, a state save and an analytics
			// event) only when the account is new or changed.
			if(_store.registration == null || _store.registration.socialId != _csFacebook.socialId) {
				StateManager.AddToPowerUpCount(StateManager.PowerUp.wand, 1);
				GameBoardCamera boardCamera = UnityEngine.Object.FindObjectOfType<GameBoardCamera>();
				if(boardCamera != null && boardCamera.congratsOverlay != null) {
					boardCamera.congratsOverlay.Show();
				}
				StateManager.Save();
				
				GA.API.Design.NewEvent("joinedSocial:google");
			}
			
			// Stored before LoadMe so that every later call reading _store.registration uses the
			// fresh one.
			RegistrationVM registration = e.data as RegistrationVM;
			_store.registration = registration;
			
			LoadMe(registration);
			Debug.Log("Registration Retrieved from server for " + registration.memberName);
			_onOpenedSession(new CustardFaceEvent(true));
		} else {
			Debug.Log("Request Registration Failed: " + e.error);
			_onOpenedSession(new CustardFaceEvent(false, e.error));
		}
	}
	
	/// <summary>
	/// The name comes from the registration and the id from the current Facebook profile, so
	/// CSFacebook's socialId must already be set.
	/// </summary>
	private void LoadMe(RegistrationVM registration)
	{
		me = new MemberVM();
		me.name = registration.memberName;
		me.socialId = _csFacebook.socialId;
	}
	
    /* Existing Facebook Authentication */
    
	private void OnFacebookAuthenticated(CustardFaceEvent e)
	{
		// A failed login ends the session attempt by passing on the login event itself, whose data
		// is the token the SDK reported.
		if(e.success) {
			_csFacebook.RequestProfile(new CSFacebook.ProfileRetrievedCallback(OnProfileRetrieved));
		} else {
			_onOpenedSession(e);
		}
	}
	
	/* IsAuthenticated */
	
	public bool IsAuthenticated()
	{
		return _csFacebook.IsFacebookAuthenticated();
	}
	
	/* Purge local store */
	
	public void PurgeLocalStore()
	{
		// After a purge, the next session has no stored registration and asks the server again.
		_store.Purge();	
	}
	
	/* Facebook Friends */
	public void RequestFacebookFriends()
	{
		_csFacebook.RequestFacebookFriends(new CSFacebook.FacebookFriendsRequestedCallback(OnFacebookFriendsRequested));
	}
	
	/* Update Game Friends */
	
	public void UpdateGameFriends(UpdateGameFriendsCallback onUpdateGameFriends)
	{
		Debug.Log("Updating game friends");
		
		_onUpdateGameFriends = onUpdateGameFriends;
		if(_store.registration != null)
		{
			// The caller's callback is passed to the updater; the sign-in chain passes
			// OnGameFriendsUpdated, which then fetches the game friends.
			GameFriendsUpdater gameFriendsUpdater = new GameFriendsUpdater(_custardFaceURL, _store.registration, _csFacebook.FriendIDs());
			gameFriendsUpdater.UpdateGameFriends(new GameFriendsUpdater.GameFriendsUpdatedCallback(_onUpdateGameFriends));
		}
		else
		{
			Debug.Log("updating friends failed: registration is null");
		}
	}
	
	/* Fetch Game Friends */
	
	public int GetCurrentlyPlayingFacebookFriendsCount()
	{
		// Stays at zero until OnGameFriendsRetrieved replaces the empty list set in the
		// constructor.
		return gameFriends.Count;
	}
	
	/// <summary>
	/// The download starts only after every upload batch has succeeded. A failed upload is logged,
	/// and gameFriends keeps its old contents.
	/// </summary>
	private void OnGameFriendsUpdated(CustardFaceEvent e)
	{
		if(e.success)
		{
			Debug.Log("Game friends updated. Now requesting game friends");
			if(_store.registration != null) {
				GameFriendsRequester gameFriendsRequester = new GameFriendsRequester(_custardFaceURL, _store.registration);
				gameFriendsRequester.RequestFriends(new GameFriendsRequester.GameFriendsRetrievedCallback(OnGameFriendsRetrieved));
			} else {
				Debug.Log("requesting gamefriends failed: registration is null");
			}
		}
		else
		{
			Debug.Log("Failed to update game friends: " + e.error);	
		}
	}
	
	private void OnGameFriendsRetrieved(CustardFaceEvent e)
	{
		if(e.success)
		{
			// Replaces the list wholesale, so members returned earlier by GetMemberById are not
			// updated.
			this.gameFriends = e.data as List<MemberVM>;
			Debug.Log("Successfully retrieved " + this.gameFriends.Count + " friends from custard server");
		}
		else
		{
			Debug.Log("Failed to retrieve game friends: " + e.error);
		}
	}
	
	/// <summary>
	/// Checks the local player first, then scans the game friends linearly. Returns null for
	/// unknown ids, or for your own id while me is not yet loaded.
	/// </summary>
	public MemberVM GetMemberById(string socialId)
	{
		if(me != null && me.socialId == socialId)
		{
			return me;
		}
		else
		{
			for(int i = 0; i < gameFriends.Count; i++)
			{
				MemberVM member = gameFriends[i];
				if(member.socialId == socialId)
				{
					return member;
				}
			}	
		}
		
		return null;
	}
	
	/* Submit Highscore */
	
	public void SubmitHighscoreForLevel(string levelName, int score)
	{
		Debug.Log("Submitting Highscore (" + score.ToString() + ") for Level " + levelName);
		
		if(_store.registration != null)
		{
			HighscoreUpdater	highscoreUpdater = new HighscoreUpdater(_custardFaceURL, _store.registration, levelName, score);
			// No caller callback is involved, so failures only reach the log.
			highscoreUpdater.SubmitHighscoreForLevel(new CustardFace.FireAndForgetCallback(OnFireAndForgetWebAPIRequest));
		}
		else
		{
			Debug.Log("submitting highscore failed: registration is null");
		}
	}
	
	/// <summary>
	/// Shared completion for requests whose result nobody waits on; only failures produce output.
	/// </summary>
	private void OnFireAndForgetWebAPIRequest(CustardFaceEvent e)
	{
		if(!e.success)
		{
			Debug.Log(e.error);	
		}
	}
	
	public void RequestHighscoresForLevel(string levelName, RequestHighscoresCallback onRequestHighscores)
	{
		Debug.Log("Requesting highscores for level " + levelName);
		
		// The data later handed to this callback is the raw response passed on by
		// HighscoreRequester, not parsed.
		_onRequestHighscores = onRequestHighscores;
		if(_store.registration != null)
		{
			HighscoreRequester	highscoreRequester = new HighscoreRequester(_custardFaceURL, _store.registration);
			highscoreRequester.RequestHighscoresForLevel(levelName, new HighscoreRequester.HighscoresForLevelReceivedCallback(OnHighscoresForLevelReceived));
		}
		else
		{
			Debug.Log("requesting highscores failed: registration is null");
		}
	}
	
	/* Request Profile Pictures */
	
	public void RequestProfilePictures(List<MemberVM> profileMembers, ProfilePictureRetrievedCallback onProfilePictureRetrieved)
	{
		if(_profileQueue == null)
		{
			_profileQueue = new List<MemberVM>();
		}
		// A chain still loading carries the restarted queue on when its picture arrives, so a
		// second chain is not started.
		bool loading = _profileIndex < _profileQueue.Count;
		
		// Members already queued, matched by socialId, are skipped, so repeated calls never put
		// the same member in the queue twice.
		foreach(MemberVM profileMember in profileMembers)
		{
			AddMemberToProfileQueue(profileMember);
		}
		
		_onProfilePictureRetrieved = onProfilePictureRetrieved;
		// Restarting at 0 walks the whole queue again, and members whose picture is already loaded
		// are reported at once without a download. For example, with A and B loaded and C newly
		// added, A and B report immediately, then C is fetched.
		_profileIndex = 0;
		if(!loading)
		{
			GetNextProfile();
		}
	}
	
	/// <summary>
	/// A linear duplicate check by socialId keeps the queue free of repeats.
	/// </summary>
	private void AddMemberToProfileQueue(MemberVM profileMember)
	{
		if(_profileQueue == null)
		{
			_profileQueue = new List<MemberVM>();
		}
		
		foreach(MemberVM member in _profileQueue)
		{
			if(profileMember.socialId == member.socialId)
			{
				return;
			}	
		}
		_profileQueue.Add(profileMember);
	}
	
	/* Ask Friends */
	
	public void ShowAskFriendsPopup(string title, string message)
	{
		_csFacebook.ShowAskFriendsPopup(title, message, new CSFacebook.AskFriendsSuccessful(OnAskFriendsSuccessful));
	}
	
	private void OnAskFriendsSuccessful(CustardFaceEvent e)
	{
		if(e.success) {
			Debug.Log("friends asked success");
			List<string> askedFriends = e.data as List<string>;
			
			if(_store.registration != null)
			{
				GameFriendsActionRequester requester = new GameFriendsActionRequester(_custardFaceURL, _store.registration, askedFriends, CustardFace.ACTION_ASK);
				requester.InviteGameFriends(new GameFriendsActionRequester.ActionRequestedCallback(OnFireAndForgetWebAPIRequest));
			}
			else
			{
				Debug.Log("action request failed: registration is null");
			}
		}
	}
	
	/// <summary>
	/// Loads one member at a time. The chain advances only when OnProfilePictureLoaded runs, which
	/// is attached to the member as PictureLoadedCallback. Past the end of the queue it simply
	/// stops.
	/// </summary>
	private void GetNextProfile()
	{
		if(_profileQueue == null)
		{
			return;
		}
			
		if(_profileIndex < _profileQueue.Count) 
		{
			MemberVM member = _profileQueue[_profileIndex];
			member.PictureLoadedCallback = new ImageRequest.ImageRetrievedCallback(OnProfilePictureLoaded);
			
			if(_profileQueue[_profileIndex].profileImage == null)
			{
				string url = _profileQueue[_profileIndex].PhotoURL();
				_profileImageRequest = ImageRequest.Create(url, new ImageRequest.ImageRetrievedCallback(member.OnProfilePictureLoaded), MemberVM.PROFILE_SIZE, MemberVM.PROFILE_SIZE);
				_profileImageRequest.Load();
			}
			else
			{
				// An existing picture goes through the same member handler with a success event,
				// so cached and downloaded pictures take one path.
				member.OnProfilePictureLoaded(new CustardFaceEvent(true));
			}
		}
	}
	
	/// <summary>
	/// Reports the member at the current index, then advances and loads the next. The bounds check
	/// skips reporting when the index is already past the end.
	/// </summary>
	private void OnProfilePictureLoaded(CustardFaceEvent e)
	{	
		if(_profileIndex < _profileQueue.Count) 
		{
			_onProfilePictureRetrieved(_profileQueue[_profileIndex]);
		}
		_profileIndex++;
		GetNextProfile();	
	}
	
	private void OnHighscoresForLevelReceived(CustardFaceEvent e)
	{
		if(e.success)
		{
			Debug.Log("Highscores retrieved successfully");
		}
		else
		{
			Debug.Log("Request Highscores failed: " + e.error);
		}
		
		// Called on both outcomes, so callers must check e.success.
		_onRequestHighscores(e);
	}
	
    /// <summary>
    /// True once Create has run, which happens on the first Instance access.
    /// </summary>
    public static bool Initialized()
    {
        return _initialized;
    }
}
