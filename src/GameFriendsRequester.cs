/*
 * Fetches the player's game friends from friends/GetFriends by registration id and turns the JSON
 * array reply into MemberVM objects, one per element.
 */
using System.Collections.Generic;
using System.IO;
using Facebook.MiniJSON;

class GameFriendsRequester
{
	public delegate void GameFriendsRetrievedCallback(CustardFaceEvent e);
	
	private GameFriendsRetrievedCallback _onGameFriendsRetrieved;
	private RegistrationVM _registration;
	private string _url;
	
	public GameFriendsRequester(string url, RegistrationVM registration)
	{
		_registration = registration;
		_url = url + "/friends/GetFriends";
	}
	
	public void RequestFriends(GameFriendsRetrievedCallback onGameFriendsRetrieved)
	{
		_onGameFriendsRetrieved = onGameFriendsRetrieved;
		WebAPIRequest request = WebAPIRequest.Create(_url, new WebAPIRequest.WebAPIRequestCallback(OnFriendsRetrieved));
		request.AddParameter("registrationId", _registration.registrationId);
		request.Load();
	}
	
	private void OnFriendsRetrieved(CustardFaceEvent e)
	{
		// A successful reply that is not a JSON array yields an empty list rather than a failure.
		// Each element goes to MemberVM's dictionary constructor.
		object root = Json.Deserialize(e.data as string);
		if(e.success)
		{
			List<MemberVM> gameFriends = new List<MemberVM>();
			
			List<object> rootList = root as List<object>;
			if(rootList != null)
			{
				for(int i = 0; i < rootList.Count; i++)
				{
					gameFriends.Add(new MemberVM(rootList[i] as Dictionary<string, object>));	
				}
			}
			
			_onGameFriendsRetrieved(new CustardFaceEvent(true, null, gameFriends));
		} else {
			_onGameFriendsRetrieved(new CustardFaceEvent(false, e.error));	
		}
	}
}
