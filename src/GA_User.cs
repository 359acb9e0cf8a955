using System.Collections;
using System.Collections.Generic;

/*! 
		\~English
		\brief Create a GA_User for user-specific, non-monetary event-based data
		
		The New User event is designed to identify a unique user and his or her login account.

		\~
*/
public class GA_User {
		
		#region Pre-determined enum types for strong type checking
		/// <summary>
		/// Values are fixed; Unknown is 0, and only Male and Female put a gender field into the
		/// event.
		/// </summary>
		public enum Gender
		{
			Unknown = 0,
			Male = 1,
			Female = 2,
		}
		#endregion
		
		#region Public Design Functions (catalog of events)
	    /// \~English
		/// New User
		///
		/// \param gender the user's gender; Unknown is not sent.
		/// \param birth_year four digit integer to tell e.g. 1980; 0 is not sent.
		/// \param friend_count number of friends.
        public void NewUser(Gender gender, int? birth_year, int? friend_count) {
			// call the private function with all the possible parameters set to null
			CreateNewUser(gender, birth_year, friend_count, null, null, null, null, null, null, null, null, null, null, null, null, null, null, null);
		}
		
		/// <summary>
		/// Same as the short form but adds device fields and the Android ad ID; the install fields
		/// and facebookID stay null.
		/// </summary>
		public void NewUser(Gender gender, int? birth_year, int? friend_count, string ios_id,  string android_id, string platform, string device, string os, string osVersion, string sdk , string android_adID) {
			// call the private function with a select few of the parameters set to null
			CreateNewUser(gender, birth_year, friend_count, ios_id, android_id, platform, device, os, osVersion, sdk, null, null, null, null, null, null, null, android_adID);
		}
		
		public void NewUser(Gender gender, int? birth_year, int? friend_count, string ios_id, string android_id, string platform, string device, string os, string osVersion, string sdk, string installPublisher, string installSite, string installCampaign, string installAdgroup, string installAd, string installKeyword, string facebookID, string android_adID) {
			// call the private function with the all parameters for the event sent
			CreateNewUser(gender, birth_year, friend_count, ios_id, android_id, platform, device, os, osVersion, sdk, installPublisher, installSite, installCampaign, installAdgroup, installAd, installKeyword, facebookID, android_adID);
		}
		
		#endregion
		#region Private Queue Functions
		
		// private function to create a new user
		private void CreateNewUser(Gender gender, int? birth_year, int? friend_count, string ios_id, string android_id, string platform, string device, string os, string osVersion, string sdk, string installPublisher, string installSite, string installCampaign, string installAdgroup, string installAd, string installKeyword, string facebookID, string android_adID) {
		
			// create a new hashtable for the event elements
			Hashtable h = new Hashtable();
			
			// check if the gender isn't unknown and thereby an acceptable value
			if (gender == Gender.Male) {
				// The gender is stored as a char ('M' or 'F'), while the other fields are stored
				// as strings.
				h.Add(GA_ServerFieldTypes.Fields[GA_ServerFieldTypes.FieldType.Gender], 'M');
			} else if (gender == Gender.Female) {
				h.Add(GA_ServerFieldTypes.Fields[GA_ServerFieldTypes.FieldType.Gender], 'F');
			}
			
			// Check a real integer has been passed (since it's an int? field)
			if (birth_year != null && birth_year != 0) {
				// Zero counts as not given, so a birth year of 0 is never sent.
				h.Add(GA_ServerFieldTypes.Fields[GA_ServerFieldTypes.FieldType.Birth_year], birth_year.ToString());
			}
			
			// Check a real integer has been passed (since it's an int? field)
			if (friend_count != null) {
				// Unlike birth_year, a friend count of 0 is still sent; only null is skipped.
				h.Add(GA_ServerFieldTypes.Fields[GA_ServerFieldTypes.FieldType.Friend_Count], friend_count.ToString());
			}
			
			// check if the optional ios_id is an accepted value
			if (ios_id != null) {
				// Only null is skipped; an empty string is still added as a field.
				h.Add(GA_ServerFieldTypes.Fields[GA_ServerFieldTypes.FieldType.Ios_id], ios_id);
			}
			
			// check if the optional android_id is an accepted value
			if (android_id != null) {
				h.Add(GA_ServerFieldTypes.Fields[GA_ServerFieldTypes.FieldType.Android_id], android_id);
			}
			
			// check if the optional platform is an accepted value
			if (platform != null) {
				h.Add(GA_ServerFieldTypes.Fields[GA_ServerFieldTypes.FieldType.Platform], platform);
			}
			
			// check if the optional device is an accepted value
			if (device != null) {
				h.Add(GA_ServerFieldTypes.Fields[GA_ServerFieldTypes.FieldType.Device], device);
			}
			
			// check if the optional os is an accepted value
			if (os != null) {
				h.Add(GA_ServerFieldTypes.Fields[GA_ServerFieldTypes.FieldType.Os], os);
			}
			
			// check if the optional osVersion is an accepted value
			if (osVersion != null) {
				h.Add(GA_ServerFieldTypes.Fields[GA_ServerFieldTypes.FieldType.OsVersion], osVersion);
			}
			
			// check if the optional sdk is an accepted value
			if (sdk != null) {
				h.Add(GA_ServerFieldTypes.Fields[GA_ServerFieldTypes.FieldType.Sdk], sdk);
			}
			
			// check if the optional installPublisher is an accepted value
			if (installPublisher != null) {
				h.Add(GA_ServerFieldTypes.Fields[GA_ServerFieldTypes.FieldType.InstallPublisher], installPublisher);
			}
			
			// check if the optional installSite is an accepted value
			if (installSite != null) {
				h.Add(GA_ServerFieldTypes.Fields[GA_ServerFieldTypes.FieldType.InstallSite], installSite);
			}
			
			// check if the optional installCampaign is an accepted value
			if (installCampaign != null) {
				h.Add(GA_ServerFieldTypes.Fields[GA_ServerFieldTypes.FieldType.InstallCampaign], installCampaign);
			}
			
			// check if the optional installAdgroup is an accepted value
			if (installAdgroup != null) {
				h.Add(GA_ServerFieldTypes.Fields[GA_ServerFieldTypes.FieldType.InstallAdgroup], installAdgroup);
			}
			
			// check if the optional installAd is an accepted value
			if (installAd != null) {
				h.Add(GA_ServerFieldTypes.Fields[GA_ServerFieldTypes.FieldType.InstallAd], installAd);
			}
			
			// check if the optional installKeyword is an accepted value
			if (installKeyword != null) {
				h.Add(GA_ServerFieldTypes.Fields[GA_ServerFieldTypes.FieldType.InstallKeyword], installKeyword);
			}
			
			// check if the optional facebookID is an accepted value
			if (facebookID != null) {
				h.Add(GA_ServerFieldTypes.Fields[GA_ServerFieldTypes.FieldType.FacebookID], facebookID);
			}
			
			// check that the Android Ad ID is not null
			if (android_adID != null) {
				// Each key is added at most once, so Hashtable.Add never meets a duplicate key
				// here.
				h.Add(GA_ServerFieldTypes.Fields[GA_ServerFieldTypes.FieldType.AndroidAdID], android_adID);
			}
			
			// if nothing has been add then return from the function
			if (h.Count == 0) {
				GA.LogWarning("GA: No data to send with NewUser event; event will not be added to queue");
				return;
			}
			
			// Else, add to queue
			GA_Queue.AddItem(h, GA_Submit.CategoryType.GA_User, false);
		}
		#endregion
	}
