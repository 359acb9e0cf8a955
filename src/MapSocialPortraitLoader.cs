/*
 * Shows profile pictures of game friends and of the player on the level map. Start gathers the
 * LevelButtons and builds one portrait per profile: the player reuses mePortrait, and each friend
 * gets a hidden instance of portraitPrefab. It then asks CustardFace for the pictures, with
 * OnProfilePictureRetrieved as the callback. When a picture arrives, the matching portrait is
 * shown with a sprite scaled against a 160-pixel width, and friends are placed beside the button
 * of their current level.
 */
using UnityEngine;
using System.Collections.Generic;

public class MapSocialPortraitLoader : MonoBehaviour {

	LevelButton[] _levelButtons;
	public SocialPortrait mePortrait;
	public GameObject portraitPrefab;
	List<SocialPortrait> _portraits;

	// Use this for initialization
	void Start () {
		_levelButtons = FindObjectsOfType<LevelButton>();
		LoadFriendPictures();
	}
	
	void LoadFriendPictures()
	{
		// Copied into a new list so that adding the player does not change CustardFace's friend
		// list.
		List<MemberVM> profileList = new List<MemberVM>(CustardFace.Instance.gameFriends);
		if(CustardFace.Instance.me != null)
		{
			profileList.Add(CustardFace.Instance.me);
		}
		Debug.Log("loading " + profileList.Count + " friend pictures");
		CreatePortraits(profileList);
		CustardFace.Instance.RequestProfilePictures(profileList, OnProfilePictureRetrieved);
	}
	
	void CreatePortraits(List<MemberVM> profileList)
	{
		_portraits = new List<SocialPortrait>();
		foreach(MemberVM profile in profileList)
		{
			if(profile == CustardFace.Instance.me)
			{
				mePortrait.member = profile;
				_portraits.Add(mePortrait);
			}
			else
			{
				_portraits.Add(CreatePortrait(profile));
			}
		}
	}
	
	SocialPortrait CreatePortrait(MemberVM member)
	{
		GameObject portraitObject = (GameObject) Instantiate(portraitPrefab);
		SocialPortrait portrait = portraitObject.GetComponentInChildren<SocialPortrait>();
		portrait.member = member;
		// The portrait stays hidden until its picture arrives.
		portraitObject.SetActive(false);
		return portrait;
	}
	
	Vector3 GetPositionFromLevelName(string levelName)
	{		
		Vector3 position = Vector3.zero;
		foreach(LevelButton levelButton in _levelButtons)
		{
			// Level names have the form "Pop " plus three digits, so level 7 matches "Pop 007"; an
			// unmatched name leaves the position at the origin with z -9.
			if(levelName == "Pop " + levelButton.levelNumber.ToString("D3"))
			{
				position = levelButton.transform.position;
				position.x -= 0.3f;
				position.y += 0.4f;
				break;
			}
		}
		position.z = -9;
		return position;
	}
	
	SocialPortrait FindPortraitForMember(MemberVM member)
	{
		// The player's portrait is checked first, then the list built by CreatePortraits.
		if(mePortrait.member == member)
		{
			return mePortrait;
		}
		foreach(SocialPortrait portrait in _portraits)
		{
			if(portrait.member == member)
			{
				return portrait;
			}
		}
		return null;
	}
	
	void OnProfilePictureRetrieved(MemberVM member)
	{
		// Friends with no current level name are never shown; the player is always shown.
		if(!string.IsNullOrEmpty(member.currentLevelName) || member == CustardFace.Instance.me)
		{
			SocialPortrait portrait = FindPortraitForMember(member);
			if(portrait != null)
			{
				portrait.transform.parent.gameObject.SetActive(true);
				Sprite sprite = CreateProfileSprite(member);
				portrait.SetSprite(sprite);
				int pictureWidth = sprite.texture.width;
				Vector3 portraitScale = portrait.transform.localScale;
				// Scales against a 160-pixel width: a 320-pixel picture halves the current scale,
				// and an 80-pixel one doubles it.
				float targetScale = 160.0f / pictureWidth;
				portrait.transform.localScale = portraitScale * targetScale;
				if(member != CustardFace.Instance.me)
				{
					// The player's portrait keeps its scene position; only friends are moved next
					// to a level.
					portrait.transform.parent.transform.position = GetPositionFromLevelName(member.currentLevelName);
				}
			}
		}
	}
	
	Sprite CreateProfileSprite(MemberVM member)
	{
		Texture2D texture = member.profileImage;
		int width = texture.width;
		int height = texture.height;
		// Uses the whole texture, with the pivot at its centre.
		Sprite sprite = Sprite.Create(member.profileImage, new Rect(0f,0f,width,height), new Vector2(0.5f,0.5f));
		sprite.name = "profile image " + member.name;
		return sprite;
	}

	
	// Update is called once per frame
	void Update () {
	
	}
}
