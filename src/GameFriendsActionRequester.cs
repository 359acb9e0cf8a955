using Facebook.MiniJSON;

/// <summary>
/// Sends invite or ask actions for a list of friend ids. The action type is ACTION_INVITE or
/// ACTION_ASK.
/// </summary>
public class GameFriendsActionRequester
{
	public delegate void ActionRequestedCallback(CustardFaceEvent e);
	private ActionRequestedCallback _onActionRequested;
	
	public void InviteGameFriends(ActionRequestedCallback onActionRequested)
	{
	}
}
