/*
 * Receives RPCs that drive the controller UI. Each handler moves the UIManager to a panel, sets
 * whether this device is the master, or shows race results. The master role is decided by
 * comparing an ID carried in the RPC with the local user's ID from getLordedorID.
 * GotoResultControl acts only when the results belong to the local user. Depending on the game
 * type, it builds a share text and opens a Facebook feed dialog before switching to the results
 * panel.
 */
using System.Collections.Generic;
using UnityEngine;

public class PhotonGameControlCommunicator : Photon.MonoBehaviour
	{
		
		/// <summary>
		/// These are the game-type codes compared against bGameType in GotoResultControl. Any other
		/// value skips posting, but the results are still shown.
		/// </summary>
		private const byte MULTIPLAYER_GAME = 1;
		private const byte MULTIPLAYER_ONLINE_GAME = 2;
		private const byte SINGLEPLAYER_GAME = 3;

		private UIManager _uiManager;
		
		
		
		// Use this for initialization
		void Start ()
		{
			_uiManager = GameObject.Find("UIManager").GetComponent<UIManager>();
		}
		
		[RPC]
		void GotoSelectionControl( int actorIdMasterControl)
		{
			
			_uiManager.HideLoadingDialog();
			_uiManager.SwitchPanel(UIManager.PanelState.CONTROL_SELECTION);
			
			
			// Only the device whose user ID equals the sent actor ID becomes master. Every other
			// device has its master indicators turned off.
			if (actorIdMasterControl == _uiManager.getLordedorID()){		
				_uiManager.SetMaster(true);
			}
			else{
				_uiManager.SetMaster(false);
			}
		}
		
		[RPC]
		void IsMaster(int lordedorId)
		{
			if(lordedorId == _uiManager.getLordedorID()){
				// The master gets a visible button labelled Start, so pressing it makes
				// onAcceptMasterPressed send MASTER_REGISTER. Others get a waiting dialog with no
				// button.
				_uiManager.ShowLoadingDialog("You Are the Master","\nPress Start to Continue", true, true);
				_uiManager.SetMaster(true);
			}else{
				
				_uiManager.SetMaster(false);
			
				_uiManager.ShowLoadingDialog("Waiting...","Waiting for\n anothers players", false, false);
		
			}
		}

		[RPC]
		void GotoAccelerometerControl()
		{
			_uiManager.SwitchPanel(UIManager.PanelState.ACCELEROMETER_CONTROL);
		}
		
		[RPC]
		void GotoRegisterControl()
		{
			//enviar los puntos y recargarlego
			_uiManager.UpdateUserInfo(UIManager.PanelState.ROOM_CODE);
			
		}
		
		[RPC]
		void GotoResultControl(int lordedorId, int cashEarned, int raceScore, int finalPosition , byte bGameType,  string[] sOthersPlayers)
		{
			
			string sPostMessage = string.Empty;
			
			
			// Results meant for another user are ignored entirely, including the panel change.
			if(lordedorId == _uiManager.getLordedorID() ){
				
			
				//escribe el mensaje de acuerdo al tipo de juego
				switch(bGameType){
				case MULTIPLAYER_GAME: 
					
					// Only a first-place finish posts. For example, other players A and B with a
					// pot of 300 give "<name> has defeated A, B, " followed by the race sentence
					// ending "winning a pot of 300."
					if(finalPosition == 1){
						sPostMessage = sPostMessage + "" + ControlPointManager.sPlayerName + " has defeated ";
						for(int i = 0; i < sOthersPlayers.Length; i++){
							sPostMessage = sPostMessage + sOthersPlayers[i] + ", ";
						}
						sPostMessage = sPostMessage + "in an Aliens Vs Mayans Race, winning a pot of " + cashEarned + ".";		
						
						Dictionary<string, string> args = new Dictionary<string, string>();
  						args["link"] = "https://apps.facebook.com/aliensvsmayans/";
  						args["name"] = "Race Match Winner! Congratulations!";
  						args["picture"] = "https://avsm.game-images.example/app/images/FBPostsImages/winner.png";
  						args["caption"] = "Aliens Vs Mayans";
  						args["description"] =  sPostMessage;
  						FacebookAndroid.showDialog( "stream.publish" , args ); 
					
					}
					
					break;
				case MULTIPLAYER_ONLINE_GAME:
					
					// In online mode the opening words are added before the position check, but
					// the text is only used when finalPosition is 1.
					sPostMessage = sPostMessage + "" + ControlPointManager.sPlayerName + " has defeated ";
					
					if(finalPosition == 1){
						for(int i = 0; i < sOthersPlayers.Length; i++){
							sPostMessage = sPostMessage + sOthersPlayers[i] + ", ";
						}
						sPostMessage = sPostMessage + "in an Aliens Vs Mayans Race, winning a pot of " + cashEarned + ".";		
						
						Dictionary<string, string> args = new Dictionary<string, string>();
  						args["link"] = "https://apps.facebook.com/aliensvsmayans/";
  						args["name"] = "Race Match Winner! Congratulations!";
  						args["picture"] = "https://avsm.game-images.example/app/images/FBPostsImages/winner.png";
  						args["caption"] = "Aliens Vs Mayans";
  						args["description"] =  sPostMessage;
  						FacebookAndroid.showDialog( "stream.publish" , args ); 
					
					}
					
					break;
				// Single-player posts whatever the position and reports raceScore instead of cash.
				case SINGLEPLAYER_GAME:
			
					//escribe este mensaje en cualquier caso
					sPostMessage = sPostMessage + "" + ControlPointManager.sPlayerName + " successfully completed a race in Aliens Vs Mayans winning " + raceScore + " points. Join in and challenge him/her to a race.";	
					
					Dictionary<string, string> args2 = new Dictionary<string, string>();
  						args2["link"] = "https://apps.facebook.com/aliensvsmayans/";
  						args2["name"] =  ControlPointManager.sPlayerName + " is playing Aliens Vs Mayans";
  						args2["picture"] = "https://avsm.game-images.example/app/images/FBPostsImages/inviteFriends.png";
  						args2["caption"] = "Aliens Vs Mayans";
  						args2["description"] =  sPostMessage;
  						FacebookAndroid.showDialog( "stream.publish" , args2 );
						
					break;
					
				default: break;
				}
				
				
				
				// The user info is updated with the RESULTS state first, then SetResults fills the
				// cash, score and position labels.
				_uiManager.UpdateUserInfo(UIManager.PanelState.RESULTS);
				_uiManager.SetResults(cashEarned, raceScore, finalPosition);
			 
			}
		}
	}
