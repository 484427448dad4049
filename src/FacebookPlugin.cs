using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Signs in, signs out and invites friends through the social network's plug-in.
/// </summary>
public class FacebookPlugin : MonoBehaviour {
	
	/// <summary>
	/// Returns the access token when signed in. Otherwise starts the sign-in and returns an empty
	/// string; the caller then polls FacebookAndroid.getAccessToken.
	/// </summary>
	public string FacebookLogin(){
		string sToken = FacebookAndroid.getAccessToken();
		if(sToken == string.Empty)
			FacebookAndroid.login();
		return sToken;
	}
	
	public void FacebookLogout(){
		FacebookAndroid.logout();
	}
	
	public void InviteFriends(){
		Dictionary<string, string> args = new Dictionary<string, string>();
		args["message"] = "Join me and race with your phone as the remote control!";
		args["title"] = "Invite your friends";
		FacebookAndroid.showDialog("apprequests", args);
	}
}
