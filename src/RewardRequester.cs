/// <summary>
/// Asks the game server for the rewards waiting for this registration: the asks and invites other
/// players sent.
/// </summary>
public class RewardRequester {
	public delegate void RewardsReceivedCallback(CustardFaceEvent e);

	RegistrationVM _registration;
	string _url;
	RewardsReceivedCallback _onRewardsReceived;

	public RewardRequester(string url, RegistrationVM registration)
	{
		_registration = registration;
		_url = url + "/rewards/GetRewards";
	}

	public void requestRewards(RewardsReceivedCallback onRewardsReceived)
	{
		_onRewardsReceived = onRewardsReceived;

		WebAPIRequest request = WebAPIRequest.Create(_url, new WebAPIRequest.WebAPIRequestCallback(OnRewardsRetrieved));
		request.AddParameter("registrationId", _registration.registrationId);
		request.Load();
	}

	private void OnRewardsRetrieved(CustardFaceEvent e)
	{
		if(e.success)
		{
			// The raw response body is passed through unparsed, as for highscores.
			_onRewardsReceived(new CustardFaceEvent(true, null, e.data));
		}
		else
		{
			_onRewardsReceived(new CustardFaceEvent(false, e.error));
		}
	}
}
