/*
 * Keeps one RegistrationVM per game ID in PlayerPrefs as JSON. It is loaded on construction, and
 * every assignment to registration writes it straight back. Purge deletes the stored key but
 * leaves the in-memory copy as it is.
 */
using Facebook.MiniJSON;
using UnityEngine;

public class LocalStore {
	private string _gameId;
	private RegistrationVM _registration;

	public LocalStore(string gameID) {
		_gameId = gameID;
		LoadFromStorage();
	}

	private void LoadFromStorage() {
		_registration = new RegistrationVM(PlayerPrefs.GetString("custardFace_" + _gameId + "_registration"));
	}

	private void SaveToStorage() {
		PlayerPrefs.SetString("custardFace_" + _gameId + "_registration", Json.Serialize(_registration.ToDictionary()));
	}

	public RegistrationVM registration {
		get { return _registration; }
		set { 
			_registration = value;
			SaveToStorage();
		}
	}

	public void Purge() {
		PlayerPrefs.DeleteKey ("custardFace_" + _gameId + "_registration");
	}
}
