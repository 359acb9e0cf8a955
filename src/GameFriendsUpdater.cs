/*
 * Uploads the player's Facebook friend ids to friends/UpdateFriends in batches, one request at a
 * time. Each success sends the next batch, and the first failure stops the run and is reported.
 * Success is reported once no ids remain.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Facebook.MiniJSON;

class GameFriendsUpdater
{
	public delegate void GameFriendsUpdatedCallback(CustardFaceEvent e);
	
	private GameFriendsUpdatedCallback	_onGameFriendsUpdated;
	private string _url;
	private RegistrationVM _registration;
	private List<string> _facebookFriends;
	private int _friendsUpdatedIndex;
	
	public GameFriendsUpdater(string url, RegistrationVM registration, List<string> facebookFriendIds)
	{
		_registration = registration;
		_url = url + "/friends/UpdateFriends";
		_facebookFriends = facebookFriendIds;
	}

	public void UpdateGameFriends(GameFriendsUpdatedCallback onGameFriendsUpdated)
	{
		_onGameFriendsUpdated = onGameFriendsUpdated;
		
		_friendsUpdatedIndex = 0;
		AddCustardFriends();
	}
	
	/// <summary>
	/// With an empty id list, no request is made and success is reported at once.
	/// </summary>
	private void AddCustardFriends()
	{
		List<string> socialFriends = GetNextFriendIds();
		if(socialFriends.Count > 0)
		{
			Dictionary<string, object> dictionary = new Dictionary<string, object>();
			dictionary["registrationId"] = _registration.registrationId;
			dictionary["socialFriends"] = socialFriends;
			
			WebAPIRequest  request = WebAPIRequest.Create(_url, new WebAPIRequest.WebAPIRequestCallback(OnFriendsUpdated), dictionary);
			request.Load();
		}
		else
		{
			_onGameFriendsUpdated(new CustardFaceEvent(true));	
		}
	}
	
	private void OnFriendsUpdated(CustardFaceEvent e)
	{
		if(e.success)
		{
			AddCustardFriends();
		}
		else
		{
			_onGameFriendsUpdated(new CustardFaceEvent(false, e.error));
		}
	}
	
	/// <summary>
	/// The count &lt;= length test lets a batch reach 1001 ids before the break. For example, 2500
	/// ids go out as batches of 1001, 1001 and 498, and then the empty fourth batch ends the run.
	/// </summary>
	private List<string> GetNextFriendIds()
	{
		int length = 1000;
		int count = 0;
		List<string> socialFriends = new List<string>();
		if(_friendsUpdatedIndex < _facebookFriends.Count)
		{
			for(int i = _friendsUpdatedIndex; i < _facebookFriends.Count; i++)
			{
				if(count <= length)
				{
					socialFriends.Add(_facebookFriends[i]);
					count++;
				}
				else
				{
					break;
				}
			}
		}
		_friendsUpdatedIndex += count;
		return socialFriends;
	}
}
