/*
 * Asks highscores/GetHighscores for one level's scores, sending the level name and registration id
 * as parameters. It hands the raw response data back unparsed, with a null error on success.
 */
using System.IO;

public class HighscoreRequester
{
	public delegate void HighscoresForLevelReceivedCallback(CustardFaceEvent e);
	
	RegistrationVM _registration;
	string _url;
	HighscoresForLevelReceivedCallback _onHighscoresForLevelReceived;
	string _levelName;
	
	public HighscoreRequester(string url, RegistrationVM registration)
	{
		_registration = registration;
		_url = url + "/highscores/GetHighscores";
	}
	
	/// <summary>
	/// The callback is stored per call, so a second call on the same instance replaces it.
	/// </summary>
	public void RequestHighscoresForLevel(string levelName, HighscoresForLevelReceivedCallback onHighscoresForLevelReceived)
	{
		_onHighscoresForLevelReceived = onHighscoresForLevelReceived;
		_levelName = levelName;
		
		WebAPIRequest request = WebAPIRequest.Create(_url, new WebAPIRequest.WebAPIRequestCallback(OnHighscoresRetrieved));
		request.AddParameter("levelName", _levelName);
		request.AddParameter("registrationId", _registration.registrationId);
		request.Load();
	}
	
	private void OnHighscoresRetrieved(CustardFaceEvent e)
	{
		if(e.success)
		{
			_onHighscoresForLevelReceived(new CustardFaceEvent(true, null, e.data));
		}
		else
		{
			_onHighscoresForLevelReceived(new CustardFaceEvent(false, e.error));
		}
	}
}
