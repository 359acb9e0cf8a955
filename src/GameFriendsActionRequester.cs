/*
 * Sends one friend action to the backend, posting the player's registration id, the chosen
 * Facebook ids and an action code such as CustardFace.ACTION_INVITE or ACTION_ASK as a dictionary
 * to friends/SaveActions. The reply is reduced to a success or error event with no data.
 */
using System.Collections.Generic;
using Facebook.MiniJSON;

public class GameFriendsActionRequester
{
	public delegate void ActionRequestedCallback(CustardFaceEvent e);
	private ActionRequestedCallback _onActionRequested;
	private string _url;
	private RegistrationVM _registration;
	private List<string> _friendIds;
	private int _action;
	
	public GameFriendsActionRequester(string url, RegistrationVM registration, List<string> friendIds, int action)
	{
		_registration = registration;
		_url = url + "/friends/SaveActions";
		_friendIds = friendIds;
		_action = action;
	}
	
	public void InviteGameFriends(ActionRequestedCallback onActionRequested)
	{
		_onActionRequested = onActionRequested;
		
		Dictionary<string, object> dictionary = new Dictionary<string, object>();
		dictionary["registrationId"] = _registration.registrationId;
		dictionary["socialFriends"] = _friendIds;
		dictionary["action"] = _action;
		
		WebAPIRequest request = WebAPIRequest.Create(_url, new WebAPIRequest.WebAPIRequestCallback(OnActionRequested), dictionary);
		request.Load();
	}
	
	/// <summary>
	/// The response body is dropped; only the success flag and error text reach the caller.
	/// </summary>
	private void OnActionRequested(CustardFaceEvent e)
	{
		if(e.success)
		{
			_onActionRequested(new CustardFaceEvent(true));
		}
		else
		{
			_onActionRequested(new CustardFaceEvent(false, e.error));
		}
	}
}
