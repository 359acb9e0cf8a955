// Stand-in for the Facebook SDK's component factory: the SDK's components live on one hidden
// object that survives scene loads.
using UnityEngine;

namespace Facebook
{
	public class FBComponentFactory
	{
		private const string gameObjectName = "UnityFacebookSDKPlugin";

		private static GameObject facebookGameObject;

		public enum IfNotExist
		{
			AddNew,
			ReturnNull,
		}

		public static T GetComponent<T>(IfNotExist ifNotExist = IfNotExist.AddNew) where T : MonoBehaviour
		{
			if (facebookGameObject == null)
			{
				facebookGameObject = GameObject.Find(gameObjectName);
				if (facebookGameObject == null)
				{
					facebookGameObject = new GameObject(gameObjectName);
					Object.DontDestroyOnLoad(facebookGameObject);
				}
			}
			T component = facebookGameObject.GetComponent<T>();
			if (component == null && ifNotExist == IfNotExist.AddNew)
			{
				component = facebookGameObject.AddComponent<T>();
			}
			return component;
		}
	}
}
