/*
 * Singleton component around the FB calls. It finds or creates its one instance, logs in with the
 * permissions joined by commas, and tells the main menu when the login succeeds.
 */
using UnityEngine;
using System.Collections;

public class FacebookWrapperScript : MonoBehaviour 
{
	private static FacebookWrapperScript ms_Instance;
	
	public static FacebookWrapperScript instance
	{
		get
		{
			// Looks up the scene once and creates a new object only if none exists. Later calls
			// reuse the cached reference.
			if (ms_Instance == null)
			{
				ms_Instance = FindObjectOfType(typeof(FacebookWrapperScript)) as FacebookWrapperScript;    

				if (ms_Instance == null)
				{
					GameObject instanceObject = new GameObject();
					ms_Instance = instanceObject.AddComponent<FacebookWrapperScript>();
					instanceObject.name = "FacebookWrapperScript";
				}
			}

			return ms_Instance;
		}
	}
	
	public bool isLoggedIn()
	{
		return FB.IsLoggedIn;
	}
	
	public string getUserId()
	{
		return FB.UserId;
	}
	
	public void login()
	{
		FB.Login(string.Join(",", GlobalStaticData.FacebookPermisions), LoginCallback);
	}
	
	void LoginCallback(FBResult pResult)
	{
		// Checks FB.IsLoggedIn rather than the result, so a login that does not end logged in does
		// nothing.
		if(FB.IsLoggedIn)
		{
			(FindObjectOfType(typeof(MainMenuManager3D)) as MainMenuManager3D).facebookLoginComplete();
		}
	}
	
	public IEnumerator getFriendsStatusses()
	{
		bool answered = false;
		FB.API("/me/friends?fields=scores", delegate(FBResult pResult) { answered = true; });
		
		// Yields one frame per pass until the callback sets answered, so a caller that yields this
		// coroutine resumes after the reply.
		while(!answered)
		{
			yield return null;
		}
	}
}
