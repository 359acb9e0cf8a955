/*
 * Sends the player's social ID, game ID and access token to the server's UpdateRegistrations
 * endpoint as a JSON body. The caller gets back a RegistrationVM parsed from the reply. Request
 * stores the callback before starting the load. OnGameRegistrationRetrieved then turns the raw
 * response into either a success carrying the registration or a failure carrying the error.
 */
using UnityEngine;

class RegistrationRequester {
	public delegate void RegistrationRetrievedCallback(CustardFaceEvent e);

	private RegistrationRetrievedCallback _onRegistrationRetrieved;
	private string _url;
	private string _socialId;
	private string _gameId;
	private string _accessToken;

	public RegistrationRequester(string url, string socialId, string gameId, string accessToken){
		_url = url;
		_socialId = socialId;
		_gameId = gameId;
		_accessToken = accessToken;

		// Replaces the plain URL stored above with the same URL plus the endpoint path.
		_url = url + "/registrations/UpdateRegistrations";
	}

	public void Request(RegistrationRetrievedCallback onRegistrationRetrieved){
		_onRegistrationRetrieved = onRegistrationRetrieved;

		RegistrationVM data = new RegistrationVM ();
		data.socialId = _socialId;
		data.gameId = _gameId;
		data.accessToken = _accessToken;

		WebAPIRequest request = WebAPIRequest.Create (_url, new WebAPIRequest.WebAPIRequestCallback (OnGameRegistrationRetrieved), data.ToDictionary ());
		request.Load ();
	}

	private void OnGameRegistrationRetrieved(CustardFaceEvent e){
		// The body is parsed before success is checked; a null or empty body yields a registration
		// with every field null rather than an error.
		RegistrationVM registration = new RegistrationVM(e.data as string);
		if (e.success) {
			_onRegistrationRetrieved(new CustardFaceEvent(true, null, registration));
		} else {
			_onRegistrationRetrieved(new CustardFaceEvent(false, e.error, null));
		}
	}
}
