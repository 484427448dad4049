/*
 * Drives the phone-side controller UI. It switches between panels, shows the loading and exit
 * dialogs, logs into Facebook and fetches the user's ID and picture, and turns on-screen button
 * presses into state flags and remote button RPCs. Button handlers either set bool flags that
 * PhotonControlCommunicator streams on each serialize, or call OnButtonRemotePressed on the master
 * client through photonGameControlObject; that call is skipped while the reference is null. Login
 * runs from OnFacebookLogin or GetFacebookData to getFBId and then GetFbProfilePic, which finally
 * hands the token to the ControlPointManager.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class UIManager : MonoBehaviour {
	
	/// <summary>
	/// SwitchPanel toggles these seven main panels. pExitDialog and pLoadingDialog are overlays
	/// that are shown and hidden separately.
	/// </summary>
	public UIPanel pConnect;
	public UIPanel pControlSelection;
	public UIPanel pAccelerometer;
	public UIPanel pJoystick;
	public UIPanel pExitDialog;
	public UIPanel pFacebook;
	public UIPanel pLoadingDialog;
	public UIPanel pResults;
	public UIPanel pLoading;
	
	public UIInput tfRoomCode;
	
	//info
	public UISprite SpriteMaster;
	public UISprite SpriteResultsMaster;
	
	public UILabel lblConnectState;
	public UILabel lblName;
	public UILabel lblCash;
	public UILabel lblMaster;
	public UILabel lblNameCS;
	public UILabel lblResultsName;
	public UILabel lblNameLoading;
	public UILabel lblWonScore;
	public UILabel lblWonCash;
	public UILabel lblResultsLevel;
	public UILabel lblResultsMaster;
	public UILabel lblSelectionMaster;
	public UILabel lblFinalResult;
	public UILabel lblPrefix;
	public UILabel lblUserLevel;
	
	//Dialog Message
	public UILabel lblTitleMessage;
	public UILabel lblMessageDialog;
	public UILabel LblButtonMasterDialog;
	
	public UILabel lblUserScore;
		
	public UIImageButton btnMaster;
	public UIImageButton btnStartMasterDialog;
	
	public GameObject plnProfilePic;
	
	public ControlPointManager cpManager;
	
	public Vector2 vControlSelectionStates;
	public Vector2 vSelectionButtons;
	/// <summary>
	/// Each flag becomes true on its button press and false on its release. The streaming side
	/// reads the current value at every write.
	/// </summary>
	public bool bGasButton;
	public bool bFire1Button;
	public bool bFire2Button;	
	
	public bool bBreakButton;
	/// <summary>
	/// This gates ReadAccelerometer. It is true only while the ACCELEROMETER_CONTROL panel is
	/// active.
	/// </summary>
	public bool bAccelerometerPanel;
	
	private FacebookPlugin _fbPlugin;
	/// <summary>
	/// This is not assigned in this class. Every remote button handler checks it for null before
	/// sending an RPC.
	/// </summary>
	public PhotonControlCommunicator photonGameControlObject;
			
	private UIRoot _uiRoot;
	/// <summary>
	/// ReadAccelerometer writes this value and PhotonControlCommunicator streams it.
	/// </summary>
	public Vector3 accVector3  = Vector3.zero;
	
	//Facebook Variables
	public string sFacebookID = string.Empty;
	public string sFacebookToken = string.Empty;
    
	public JSONObject jsFbObject;
	
	public enum PanelState{
		
			ROOM_CODE,
			CONTROL_SELECTION,
			ACCELEROMETER_CONTROL,
			JOYSTICK_CONTROL,
			FACEBOOK_LOGIN,
			RESULTS,
			MASTER,
			LOADING
			
	}
	
	private string _sFbAccessTokenPlaceholder = "YOUR_FACEBOOK_ACCESS_TOKEN";

	// Use this for initialization
	void Start () {
		
		// This caps rendering at 10 frames per second. Accelerometer sampling is driven
		// separately, by InvokeRepeating every 0.1 s.
		Application.targetFrameRate = 10;
		
		// When found, this object registers itself with the ControlPointManager so the manager can
		// call back into it.
		cpManager = FindObjectOfType(typeof(ControlPointManager)) as ControlPointManager ;
		
		_uiRoot = GameObject.Find("UI Root (2D)").GetComponent<UIRoot>();
									
		if( cpManager != null ){
			cpManager.setUiManager(this);
		}
		else{
			Debug.LogError("ControlPointManager nulo");
		}
		
		//facebook
		_fbPlugin = FindObjectOfType(typeof(FacebookPlugin)) as FacebookPlugin ;
				
		vControlSelectionStates = Vector2.zero;
		vSelectionButtons = Vector2.zero;

		// Start opens on the Facebook login panel with both overlays hidden.
		SwitchPanel(PanelState.FACEBOOK_LOGIN);
		HideExitDialog();
		
		HideLoadingDialog();
			
	}
	
	// Update is called once per frame
	void Update () {
	
		// Escape, which is the Android back key, replaces any loading dialog with the exit dialog.
		if(Input.GetKeyDown(KeyCode.Escape)) {
			HideLoadingDialog();
			ShowExitDialog();
		}
				
	}
	
	/// <summary>
	/// Both overlays are hidden first, so only this dialog remains on screen. bButtonBehaviour
	/// picks the label "Start" or "OK", and onAcceptMasterPressed reads that label to decide
	/// whether the button registers the master. bVisibleMaster shows or hides the button. For
	/// example, error dialogs pass true and false, which gives a visible OK button that only closes
	/// the dialog.
	/// </summary>
	public void ShowLoadingDialog(string sTitle, string sMessage, bool bVisibleMaster, bool bButtonBehaviour){
		
			HideExitDialog();
			HideLoadingDialog();
						
			if(bButtonBehaviour)
				LblButtonMasterDialog.text = "Start";
			else
				LblButtonMasterDialog.text = "OK";
		
		
			pLoadingDialog.gameObject.SetActiveRecursively(true);
			lblTitleMessage.text = sTitle;
			lblMessageDialog.text = sMessage;
			btnStartMasterDialog.gameObject.SetActiveRecursively(bVisibleMaster);
	}
	
	public void HideLoadingDialog(){
		
		pLoadingDialog.gameObject.SetActiveRecursively(false);
	}
	
	public void ShowExitDialog(){
		pExitDialog.gameObject.SetActiveRecursively(true);
	}
	
	public void HideExitDialog(){
		pExitDialog.gameObject.SetActiveRecursively(false);
	}
	
	/// <summary>
	/// Device axes are remapped: x becomes minus acceleration.y, z becomes acceleration.x, and y
	/// stays 0. Vectors longer than 1 are clamped to unit length. For example, acceleration (0.8,
	/// -0.9, 0) gives (0.9, 0, 0.8); its sqrMagnitude is 1.45, so it is normalized to about (0.747,
	/// 0, 0.664). When the accelerometer panel is off, a zero vector is stored.
	/// </summary>
	public void ReadAccelerometer(){
		Vector3 tempAcc = Vector2.zero;
		if(bAccelerometerPanel){
			tempAcc.x = -Input.acceleration.y;
	    	tempAcc.z = Input.acceleration.x;
			
			if(tempAcc.sqrMagnitude > 1)
	    	   tempAcc.Normalize();
		}
		accVector3 = tempAcc;	
				
	}
			
	/// <summary>
	/// Logging out returns to the login panel with the loading dialog closed.
	/// </summary>
	private void OnLogOutButtonPressed(){
		_fbPlugin.FacebookLogout();
		HideLoadingDialog();
		SwitchPanel(PanelState.FACEBOOK_LOGIN);
	}
	
	private void onScanQRButtonPressed(){
		
	}
	
	///remote control buttons
	private void onButtonBrakePressed(){
		// This only sets the streamed flag; unlike fire, no RPC is sent.
		bBreakButton = true;
		
	}
	
	private void onButtonGasPressed(){
		bGasButton = true;
	}
	
	private void onButtonFirePressed(){
		// Fire does three things: it sets the streamed flag, sends the FIRE1 code by RPC, and
		// vibrates. Mirror does the same with FIRE2 but does not vibrate.
		bFire1Button = true;
		
		
		if( photonGameControlObject != null ){
			
			photonGameControlObject.GetComponent<PhotonView>().RPC("OnButtonRemotePressed", PhotonTargets.MasterClient, (byte) PhotonControlCommunicator.REMOTE_BUTTON_CODE.FIRE1, photonGameControlObject.LordedorId);
								
		}		
				
		Handheld.Vibrate();
	}
	
	private void onButtonMirrorPressed(){
		bFire2Button = true;
				
		if( photonGameControlObject != null ){
			photonGameControlObject.GetComponent<PhotonView>().RPC("OnButtonRemotePressed", PhotonTargets.MasterClient, (byte) PhotonControlCommunicator.REMOTE_BUTTON_CODE.FIRE2, photonGameControlObject.LordedorId);
		}	
	}
	
	private void onButtonBrakeRelease(){
		// Releases only clear the streamed flags. Direction, accept and cancel buttons send a
		// single code on press and nothing on release.
		bBreakButton = false;
		
	}
	
	private void onButtonGasRelease(){
		bGasButton = false;
	}
		
	private void onButtonFireRelease(){
		bFire1Button = false;
	}
	
	private void onButtonMirrorRelease(){
		bFire2Button = false;
	}
	
	private void onRigthButtonPressed(){
		// Each direction press sends one RPC carrying the enum value cast to byte plus the local
		// LordedorId.
		if( photonGameControlObject != null ){
			photonGameControlObject.GetComponent<PhotonView>().RPC("OnButtonRemotePressed", PhotonTargets.MasterClient, (byte) PhotonControlCommunicator.REMOTE_BUTTON_CODE.RIGHT, photonGameControlObject.LordedorId);
		}
	}
	
	private void onRigthButtonRelease(){
	}
	
	private void onLeftButtonPressed(){
		     
		if( photonGameControlObject != null ){
			photonGameControlObject.GetComponent<PhotonView>().RPC("OnButtonRemotePressed", PhotonTargets.MasterClient, (byte) PhotonControlCommunicator.REMOTE_BUTTON_CODE.LEFT, photonGameControlObject.LordedorId);
		}
	}
	
	private void onLeftButtonRelease(){
	}
	
	private void onUpButtonPressed(){
		if( photonGameControlObject != null ){
			photonGameControlObject.GetComponent<PhotonView>().RPC("OnButtonRemotePressed", PhotonTargets.MasterClient, (byte) PhotonControlCommunicator.REMOTE_BUTTON_CODE.UP, photonGameControlObject.LordedorId);
		}
	}
	
	private void onUpButtonRelease(){
	}
	
	private void onDownButtonPressed(){
	
		if( photonGameControlObject != null ){
			photonGameControlObject.GetComponent<PhotonView>().RPC("OnButtonRemotePressed", PhotonTargets.MasterClient, (byte) PhotonControlCommunicator.REMOTE_BUTTON_CODE.DOWN, photonGameControlObject.LordedorId);
		}
	}
	
	private void onDownButtonRelease(){
	}
	
	private void onCancelButtonPressed(){
		if( photonGameControlObject != null ){
			photonGameControlObject.GetComponent<PhotonView>().RPC("OnButtonRemotePressed", PhotonTargets.MasterClient, (byte) PhotonControlCommunicator.REMOTE_BUTTON_CODE.CANCEL, photonGameControlObject.LordedorId);
		}
	}
	
	private void onCancelButtonRelease(){
	}
	
	private void onAcceptButtonPressed(){
		if( photonGameControlObject != null ){
			photonGameControlObject.GetComponent<PhotonView>().RPC("OnButtonRemotePressed", PhotonTargets.MasterClient, (byte) PhotonControlCommunicator.REMOTE_BUTTON_CODE.ACCEPT, photonGameControlObject.LordedorId);
		}
	}
	
	private void onAcceptButtonRelease(){
	}
	
	private void onConnectButtonPressed(){
		//red magic to login into the server
		
		
		ShowLoadingDialog("Loading...","\nConnecting to server", false, true);
	
		Debug.Log(tfRoomCode.text);
		// The room code is upper-cased before registering, so "ab12" is sent as "AB12".
		if(tfRoomCode.text != string.Empty)
			cpManager.RegisterInRoom(tfRoomCode.text.ToUpper());
		else
			ShowLoadingDialog("Error...","\nInvalid Code", true, false);
		
		
			
	}
	
	private void onConnectButtonRelease(){
	}
	
	private void onMasterButtonPressed(){
		if( photonGameControlObject != null ){
			photonGameControlObject.GetComponent<PhotonView>().RPC("OnButtonRemotePressed", PhotonTargets.MasterClient, (byte) PhotonControlCommunicator.REMOTE_BUTTON_CODE.MASTER, photonGameControlObject.LordedorId);
		}
	}
	
	private void onAcceptDialogPressed(){
		// The exit sequence destroys the networked control object, waits 0.2 s, disconnects, waits
		// 0.5 s, and quits. A failure in either try block is swallowed, so the next Invoke in the
		// chain still runs.
		try{
		PhotonNetwork.Destroy(photonGameControlObject.gameObject);
		}catch(System.Exception e){}
		
		Invoke("DisconnectFromPhoton",0.2f);
		
		
	}
	
	private void Exit(){
		Application.Quit();
	}
	
	private void DisconnectFromPhoton(){
	
		try{
			PhotonNetwork.Disconnect();
		}
		catch(System.Exception e){}
				
		// This is the last link of the exit chain started in onAcceptDialogPressed.
		Invoke("Exit",0.5f);
	}
	
	private void onShareButtonPressed(){
		_fbPlugin.InviteFriends();
	}
	
	private void onPlayAgainButtonPressed(){
		if( photonGameControlObject != null ){
			photonGameControlObject.GetComponent<PhotonView>().RPC("OnButtonRemotePressed", PhotonTargets.MasterClient, (byte) PhotonControlCommunicator.REMOTE_BUTTON_CODE.PLAYAGAIN, photonGameControlObject.LordedorId);
		}
	}
	
	private void onFinishButtonPressed(){
		if( photonGameControlObject != null ){
			photonGameControlObject.GetComponent<PhotonView>().RPC("OnButtonRemotePressed", PhotonTargets.MasterClient, (byte) PhotonControlCommunicator.REMOTE_BUTTON_CODE.FINISH, photonGameControlObject.LordedorId);
		}
	}
	
	private void onCancelDialogPressed(){
		HideExitDialog();
	}
	
	private void onAcceptMasterPressed(){
		HideLoadingDialog();
		// An "OK" label marks an info or error dialog, which only closes. Otherwise the control
		// selection panel is opened unless results are showing, and MASTER_REGISTER is sent.
		if(LblButtonMasterDialog.text != "OK"){
		if(!pResults.active)
			SwitchPanel(PanelState.CONTROL_SELECTION);
		if( photonGameControlObject != null )
			photonGameControlObject.GetComponent<PhotonView>().RPC("OnButtonRemotePressed", PhotonTargets.MasterClient, (byte) PhotonControlCommunicator.REMOTE_BUTTON_CODE.MASTER_REGISTER, photonGameControlObject.LordedorId);
		}
	}
	
	/// <summary>
	/// This is the entry point for an externally obtained token. An empty token just closes the
	/// loading dialog and stops the login chain.
	/// </summary>
	public void GetFacebookData(string sToken){
		
		sFacebookToken = sToken;
		
		if(sFacebookToken != string.Empty){
			
			StartCoroutine(getFBId(sFacebookToken));
			
		}
		else{
			HideLoadingDialog();
			Debug.Log("el token está vacío");
		}
		
	}
		
	private void OnFacebookLogin(){
	
		ShowLoadingDialog("Connecting...", "\nLogging into facebook",false, false);
		
		
		// An empty token here starts polling getFBToken immediately and then every 0.5 s until a
		// token appears.
		sFacebookToken = _fbPlugin.FacebookLogin();
				
		if(sFacebookToken != string.Empty){
			
			StartCoroutine(getFBId(sFacebookToken));
			
		}else{
			InvokeRepeating("getFBToken",0, 0.5f);
		}
				
	}

	private void getFBToken(){		
		// The first non-empty token stops the polling and continues the login through
		// GetFacebookData.
		string tok = FacebookAndroid.getAccessToken();
		if( tok != string.Empty){
			CancelInvoke("getFBToken");
			GetFacebookData(tok);
		}
		
		
	}
	
	private IEnumerator getFBId(string sFbToken){
		// This is set before the request, so it is in place even if the Graph lookup fails.
		cpManager.NextPanel = PanelState.ROOM_CODE;
		
		string sFBObjectURL = "https://graph.facebook.com/me?access_token=" + sFbToken;
		
		WWW www = new WWW(sFBObjectURL);
			
		yield return www;
		
		jsFbObject = new JSONObject(www.text);
		
		// An empty parse result is treated as a bad token: the user is logged out and asked to log
		// in again.
		if(jsFbObject.Count == 0){
			_fbPlugin.FacebookLogout();
			ShowLoadingDialog("Token Error"," try to\n log in again", true, false);
			yield break;
		}
		
		JSONObject jsId = jsFbObject.GetField("id");
		string sFBID = jsId != null ? jsId.ToString() : null;
		
		if(sFBID != null){
			Debug.Log(sFBID);
			// This drops the first and last characters, the quotes around the JSON string value;
			// for example, "\"123\"" becomes 123.
			sFBID = sFBID.Substring(1, sFBID.Length -2);
			sFacebookID = sFBID;
			if(sFBID != string.Empty)
				StartCoroutine(GetFbProfilePic(sFBID));
		}else{
			ShowLoadingDialog("Facebook ID Error"," try to\n log in again", true, false);
		}
			
	}
	
	private IEnumerator GetFbProfilePic(string sFbId){
		string sProfileURL = "https://graph.facebook.com/" + sFbId + "/picture";
		Debug.Log(sProfileURL);
		WWW www = new WWW (sProfileURL);
		yield return www;
		// Assigning to sharedMaterial changes the texture on every renderer that shares that
		// material.
		plnProfilePic.renderer.sharedMaterial.mainTexture = www.texture;
		
		// Server login happens only after the picture download finishes, which makes it the last
		// step of the Facebook chain.
		cpManager.LordedorLogin(sFacebookToken);
		
	}
	
	private void StopReadAccelerometer(){
		// The check makes this a no-op when no accelerometer polling is running.
		if(IsInvoking("ReadAccelerometer")){
			CancelInvoke("ReadAccelerometer");
		}
	}
	
	public void SwitchPanel(PanelState pEnum){
		// Each handled state activates one of the seven main panels and hides the other six.
		// Portrait states use a UI root height of 930 and landscape states use 595. MASTER has no
		// case, so it falls to default and changes nothing.
		switch(pEnum){
			
			case PanelState.ROOM_CODE:
				StopReadAccelerometer();
				//quito el splash screen
				HideLoadingDialog();
				bAccelerometerPanel = false;
				Screen.orientation = ScreenOrientation.Portrait;
				_uiRoot.manualHeight = 930;
				pConnect.gameObject.SetActiveRecursively(true);
				pControlSelection.gameObject.SetActiveRecursively(false);
				pAccelerometer.gameObject.SetActiveRecursively(false);
				pJoystick.gameObject.SetActiveRecursively(false);
				pFacebook.gameObject.SetActiveRecursively(false);
				pResults.gameObject.SetActiveRecursively(false);
				pLoading.gameObject.SetActiveRecursively(false);
				
				// The bonus check runs after the room-code panel is shown, so its dialog appears
				// on top of that panel.
				if(cpManager.getDialyBonus()){	
					cpManager.bDialyBonusFlag = true;	
					ShowLoadingDialog("Daily Bonus","You just won 200 coins", true, false);
				}
				
				break;
			
			case PanelState.CONTROL_SELECTION:
				StopReadAccelerometer();
				//quito el splash screen
				HideLoadingDialog();
				bAccelerometerPanel = false;
				Screen.orientation = ScreenOrientation.LandscapeLeft;
				_uiRoot.manualHeight = 595;
				pConnect.gameObject.SetActiveRecursively(false);
				pControlSelection.gameObject.SetActiveRecursively(true);
				pAccelerometer.gameObject.SetActiveRecursively(false);
				pJoystick.gameObject.SetActiveRecursively(false);
				pFacebook.gameObject.SetActiveRecursively(false);
				pResults.gameObject.SetActiveRecursively(false);
				pLoading.gameObject.SetActiveRecursively(false);
				break;
				
			case PanelState.ACCELEROMETER_CONTROL:
				// This guard keeps repeated switches into this state from stacking duplicate 0.1 s
				// polls.
				if(!IsInvoking("ReadAccelerometer"))
					InvokeRepeating("ReadAccelerometer",0,0.1f);
				//quito el splash screen
				HideLoadingDialog();
				bAccelerometerPanel = true;
				Screen.orientation = ScreenOrientation.LandscapeLeft;
				_uiRoot.manualHeight = 595;
				pConnect.gameObject.SetActiveRecursively(false);
				pControlSelection.gameObject.SetActiveRecursively(false);
				pAccelerometer.gameObject.SetActiveRecursively(true);
				pJoystick.gameObject.SetActiveRecursively(false);
				pFacebook.gameObject.SetActiveRecursively(false);
				pResults.gameObject.SetActiveRecursively(false);
				pLoading.gameObject.SetActiveRecursively(false);
				
				break;
				
			case PanelState.JOYSTICK_CONTROL:
				StopReadAccelerometer();
				//quito el splash screen
				HideLoadingDialog();
				bAccelerometerPanel = false;
				Screen.orientation = ScreenOrientation.LandscapeLeft;
				_uiRoot.manualHeight = 595;
				pConnect.gameObject.SetActiveRecursively(false);
				pControlSelection.gameObject.SetActiveRecursively(false);
				pAccelerometer.gameObject.SetActiveRecursively(false);
				pJoystick.gameObject.SetActiveRecursively(true);
				pFacebook.gameObject.SetActiveRecursively(false);
				pResults.gameObject.SetActiveRecursively(false);
				pLoading.gameObject.SetActiveRecursively(false);
				break;
			
			case PanelState.FACEBOOK_LOGIN:
				//quito el splash screen
				HideLoadingDialog();
				StopReadAccelerometer();
				bAccelerometerPanel = false;
				Screen.orientation = ScreenOrientation.Portrait;
				_uiRoot.manualHeight = 930;
				pConnect.gameObject.SetActiveRecursively(false);
				pControlSelection.gameObject.SetActiveRecursively(false);
				pAccelerometer.gameObject.SetActiveRecursively(false);
				pJoystick.gameObject.SetActiveRecursively(false);
				pFacebook.gameObject.SetActiveRecursively(true);
				pResults.gameObject.SetActiveRecursively(false);
				pLoading.gameObject.SetActiveRecursively(false);
				
				break;
				
			case PanelState.RESULTS:
				HideLoadingDialog();
				StopReadAccelerometer();
				bAccelerometerPanel = false;
				Screen.orientation = ScreenOrientation.LandscapeLeft;
				_uiRoot.manualHeight = 595;
				pConnect.gameObject.SetActiveRecursively(false);
				pControlSelection.gameObject.SetActiveRecursively(false);
				pAccelerometer.gameObject.SetActiveRecursively(false);
				pJoystick.gameObject.SetActiveRecursively(false);
				pFacebook.gameObject.SetActiveRecursively(false);
				pResults.gameObject.SetActiveRecursively(true);
				pLoading.gameObject.SetActiveRecursively(false);
				break;
			
			case PanelState.LOADING:
				HideLoadingDialog();
				StopReadAccelerometer();
				bAccelerometerPanel = false;
			Screen.orientation = ScreenOrientation.LandscapeLeft;
				_uiRoot.manualHeight = 595;
				pConnect.gameObject.SetActiveRecursively(false);
				pControlSelection.gameObject.SetActiveRecursively(false);
				pAccelerometer.gameObject.SetActiveRecursively(false);
				pJoystick.gameObject.SetActiveRecursively(false);
				pFacebook.gameObject.SetActiveRecursively(false);
				pResults.gameObject.SetActiveRecursively(false);
				pLoading.gameObject.SetActiveRecursively(true);
				break;
				
			default:
			break;
				
		}
	}
	
	//SetMaster
	public void SetMaster(bool isMaster){
		Debug.Log("Is Master: " + isMaster);
		
		// All four master indicators share this single value, so they are always shown or hidden
		// together.
		lblSelectionMaster.enabled = lblResultsMaster.enabled = SpriteResultsMaster.enabled = SpriteMaster.enabled = isMaster;
			
			try{
				// If toggling the master button throws, the loading dialog is hidden instead.
				btnMaster.gameObject.SetActiveRecursively(isMaster);
			}catch(System.Exception e){HideLoadingDialog();}
	}

	internal void SetResults(int cashEarned, int raceScore, int finalPosition)
	{
		// Cash gets a dollar prefix, so 250 shows as "$250".
		lblWonCash.text = "$" + cashEarned;
		lblWonScore.text = "" + raceScore;
		
		// Only positions 1 to 4 set the number and its suffix. Any other value leaves the previous
		// labels unchanged.
		switch(finalPosition){
			case 1:
				lblFinalResult.text = "1";
				lblPrefix.text = "st";
				break;
				
			case 2:
				lblFinalResult.text = "2";
				lblPrefix.text = "nd";
				break;
				
			case 3:
				lblFinalResult.text = "3";
				lblPrefix.text = "rd";
				break;
				
			case 4:
				lblFinalResult.text = "4";
				lblPrefix.text = "th";
				break;
		}
	}
	
	public void UpdateUserInfo(PanelState panelState)
	{
		// This forwards to the ControlPointManager with the requested panel state.
		cpManager.UpdateUserInfo(panelState);	
	}
	
	public int getLordedorID(){
		// The RPC handlers compare this ID against IDs sent from the master to decide the master
		// role and whose results apply.
		return cpManager.Userprofile.UserID;
	}
}
