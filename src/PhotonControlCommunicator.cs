/*
 * Acts as the networked control object for one player. When Photon instantiates it, every copy
 * looks up the scene's UIManager and ControlPointManager, and only the owning client copies the
 * user profile into its properties and sends them to the master client through the PlayerData RPC.
 * Afterwards, OnPhotonSerializeView streams the UI manager's tilt vector and four button flags
 * each time Photon writes. UIManager sends REMOTE_BUTTON_CODE values, cast to byte, through the
 * OnButtonRemotePressed RPC.
 */
using UnityEngine;

public class PhotonControlCommunicator : Photon.MonoBehaviour
	{
		
		private UIManager uiManager;
		
		private ControlPointManager controlPointManager;
		
		/// <summary>
		/// Each member's value is the byte sent for that button, so changing a value changes what
		/// the receiver gets for it.
		/// </summary>
		public enum REMOTE_BUTTON_CODE:byte{
			
			//multikey buttons(main menu)
			UP = 0,
			DOWN = 1,
			LEFT = 16,
			RIGHT = 17,
			
			ACCEPT = 10,
			CANCEL = 170,
					
			//buttons to be used inside the racing scene
			GAS = 187,
			BRAKE = 11,
			FIRE1 = 204,
			FIRE2 = 12,
			
			MASTER = 5,
			
			//results scene buttons
			PLAYAGAIN = 6,
			FINISH = 7,
			MASTER_REGISTER = 3
			
		}
		
		/// <summary>
		/// These are filled only on the owning copy, in OnPhotonInstantiate. UIManager reads
		/// LordedorId to tag each button RPC it sends.
		/// </summary>
		public int LordedorId{get;set;}
		public string FacebookID{get;set;}
		public int CurrentCarId{get;set;}
		public string PlayerName{get;set;}
		public int Score{get;set;}
		public int Cash{get;set;}
		public int Level{get;set;}
		

		// Use this for initialization
		void Start ()
		{

		}
		
		public void SetData(){
			
		}
		
		void OnPhotonInstantiate( PhotonMessageInfo info ){
			
			// The lookups are by object name and run on every copy, owned or not, before the
			// ownership check.
			uiManager = GameObject.Find("UIManager").GetComponent<UIManager>();
			controlPointManager = GameObject.Find("ControlPointManager").GetComponent<ControlPointManager>();
			
			Debug.Log(uiManager != null?"UIManager encontrado" : "UiManager nulo");
			
			//only the owner sends its player data; other players' copies send nothing
			if(!photonView.isMine)
				return;
			
			LordedorId = controlPointManager.Userprofile.UserID;
			FacebookID = uiManager.sFacebookID;
			CurrentCarId = 1;
			PlayerName = controlPointManager.Userprofile.Nickname;
			Score = controlPointManager.Userprofile.Score;
			Cash = controlPointManager.Userprofile.Cash;
			Level = controlPointManager.Userprofile.LevelID;
			
			
			//hab que mandar los datos del jugador al server
			this.GetComponent<PhotonView>().RPC("PlayerData", PhotonTargets.MasterClient, LordedorId, FacebookID, CurrentCarId, PlayerName, Score, Cash, Level);
			
			Debug.Log("########### Start");
			
		}
		
		
		// Update is called once per frame
		void Update ()
		{
			
		}
		
		/// <summary>
		/// The argument order here must match the RPC call in OnPhotonInstantiate. On the receiving
		/// side this body only logs the values.
		/// </summary>
		[RPC]
		void PlayerData(int pungoid, string facebookid, int currentcarid, string playername, int score, int cash, int level){
			Debug.Log("%%%%%%%%%%%%%% PlayerData: pungoid :" + pungoid + ", facebookid:" +facebookid + ", currentcarid:" +currentcarid + ", playername:" +playername + ", score:" + score + ", cash:" + cash + " , level:" + level);
		}
		
		/// <summary>
		/// The body is empty on this side. UIManager calls this by name with a button code and the
		/// sender's LordedorId, so the name and parameter list must stay in step with those calls.
		/// </summary>
		[RPC]
		public void OnButtonRemotePressed(byte buttonCode, int lordedorId){
		}
		
		/// <summary>
		/// Only the writing branch exists, so this side sends input and reads nothing back. Values
		/// go out in a fixed order: vector, gas, brake, fire1, fire2.
		/// </summary>
		void OnPhotonSerializeView( PhotonStream stream, PhotonMessageInfo info ){
			
			if(stream.isWriting){
				stream.SendNext(uiManager.accVector3);
				stream.SendNext(uiManager.bGasButton);
				stream.SendNext(uiManager.bBreakButton);
				stream.SendNext(uiManager.bFire1Button);
				stream.SendNext(uiManager.bFire2Button);
			}
			
		}
		
		
		void OnDestroy ()
		{
			Debug.Log("PhotonControlCommunicator destruído");
		}
		
	}
