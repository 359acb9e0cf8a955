/*
 * Posts one level score to highscores/SaveHighscores along with the registration id and game id
 * taken from the registration. The reply is reduced to a success or error event.
 */
using System.Collections.Generic;
using System.IO;
using Facebook.MiniJSON;

public class HighscoreUpdater
{
	private CustardFace.FireAndForgetCallback _onHighscoreSubmitted;
	private int _score;
	private	string _levelName;
	private RegistrationVM _registration;
	private string _url;
	
	public HighscoreUpdater(string url, RegistrationVM registration, string levelName, int score)
	{
		_score = score;
		_levelName = levelName;
		_registration = registration;
		_url = url + "/highscores/SaveHighscores";
	}
	
	/// <summary>
	/// Uses CustardFace's fire-and-forget delegate type; SubmitHighscoreForLevel only logs
	/// failures.
	/// </summary>
	public void SubmitHighscoreForLevel(CustardFace.FireAndForgetCallback onHighscoreSubmitted)
	{
		_onHighscoreSubmitted = onHighscoreSubmitted;
		
		
		Dictionary<string, object> dictionary = new Dictionary<string, object>();
		dictionary["registrationId"] = _registration.registrationId;
		dictionary["gameId"] = _registration.gameId;
		dictionary["levelName"] = _levelName;
		dictionary["score"] = _score;
		
		WebAPIRequest  request = WebAPIRequest.Create(_url, new WebAPIRequest.WebAPIRequestCallback(OnHighscoreSubmitted), dictionary);
		request.Load();
	}
	
	private void OnHighscoreSubmitted(CustardFaceEvent e)
	{
		if(e.success)
		{
			_onHighscoreSubmitted(new CustardFaceEvent(true));
		}
		else
		{
			_onHighscoreSubmitted(new CustardFaceEvent(false, e.error));
		}
	}
}
