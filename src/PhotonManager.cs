/*
 * Runs the Photon side after room registration. PhotonConnect stores the room name and connects,
 * the lobby callback joins that room, and the room callback spawns the networked
 * PhotonControlCommunicator and caches it on the UIManager. _bFirstTime is set on each lobby join
 * and each disconnect, so the first master-client switch is ignored and a later one ends the
 * session. Disconnecting restores the sleep setting and hands ROOM_CODE to the UI's
 * UpdateUserInfo.
 */
using System;
using UnityEngine;

public class PhotonManager : Photon.MonoBehaviour
{
    public UIManager uiManager;
    private bool _bFirstTime;

    /// <summary>
    /// Static so that the static PhotonConnect can pass the room name on to the instance callback
    /// that joins it.
    /// </summary>
    private static string _sRoomName = String.Empty;
    public static void PhotonConnect(string sIp, int iPort, string sAppID, string sGameVersion,string sRoomName)
    {
        _sRoomName = sRoomName;
        PhotonNetwork.Connect(sIp, iPort, sAppID, sGameVersion);

        // Set before any room is joined, so Photon removes this player's networked objects when
        // the player leaves.
        PhotonNetwork.autoCleanUpPlayerObjects = true;
    }

    void OnJoinedLobby()
    {
        // The profile must already be loaded, since its Nickname becomes the Photon player name.
        PhotonNetwork.playerName = uiManager.cpManager.Userprofile.Nickname;
        _bFirstTime = true;
        Debug.Log("En Lobby");
        uiManager.ShowLoadingDialog("Loading...", "\nConnected to lobby", false, false);
        PhotonNetwork.JoinRoom(_sRoomName);
    }

    void OnJoinedRoom()
    {
        Debug.Log("En Sala");
        uiManager.ShowLoadingDialog("Loading...", "\nConnected to room", false, false);
        // Spawns the prefab by its resource name over the network, so renaming the prefab breaks
        // this call.
        PhotonNetwork.Instantiate("PhotonControlCommunicator", Vector3.zero, Quaternion.identity, 0);

        // Turns on sending for interest group 0.
        PhotonNetwork.SetSendingEnabled(0, true);

        // Caches the instance only when none is stored yet, so an object kept from an earlier room
        // stays in use.
        if (uiManager.photonGameControlObject == null)
        {
            uiManager.photonGameControlObject =
            FindObjectOfType(typeof(PhotonControlCommunicator)) as PhotonControlCommunicator;
            Debug.Log("Instanciado PhotonControlCommunicator exitosamente!");
        }
        else { Debug.Log("PhotonControlCommunicator existente!"); }



    }

    void SetDataPhotonControl()
    {
		uiManager.photonGameControlObject.SetData();
    }

    void OnPhotonRandomJoinFailed()
    {

    }

    void OnConnectedToPhoton()
    {
        Debug.Log("Me conecté a fotón, fotón, fotón, fotón, fotooooooooón, fotooooooooooooooooooooón");
        // Keeps the screen awake while connected; OnDisconnectedFromPhoton restores the system
        // setting.
        Screen.sleepTimeout = SleepTimeout.NeverSleep;
    }

    void OnLeftRoom()
    {
    }

    /// <summary>
    /// The first switch after a lobby join only clears the flag. Any later switch removes this
    /// player's networked objects and disconnects one second afterwards.
    /// </summary>
    void OnMasterClientSwitched()
    {
        if (_bFirstTime)
        {
            Debug.Log("Cambio Master, primera vez?"+_bFirstTime);
            _bFirstTime = false;
        }
        else
        {
            Debug.Log("Cambio Master, primera vez?" + _bFirstTime);
            PhotonNetwork.DestroyPlayerObjects(PhotonNetwork.player);
            // Invoke finds the method by this name string, so renaming DisconnectFromPhoton means
            // updating the string too.
            Invoke("DisconnectFromPhoton", 1);
        }
    }

    void DisconnectFromPhoton()
    {
        PhotonNetwork.Disconnect();
    }

    void OnPhotonJoinRoomFailed()
    {
        uiManager.ShowLoadingDialog("Error...", "Failed to\n connect to room", true, false);
        Debug.Log("falló la conexión a Sala");
		// A failed join of the stored room ends the connection instead of retrying.
		PhotonNetwork.Disconnect();

    }
    void OnLeftLobby()
    {
    }

    /// <summary>
    /// Destroys the game objects of every PhotonControlCommunicator and
    /// PhotonGameControlCommunicator found in the scene, logging both counts first.
    /// </summary>
    void DestroyPhotonObjects()
    {
        PhotonControlCommunicator[] controlCommunicators = FindObjectsOfType(typeof(PhotonControlCommunicator)) as PhotonControlCommunicator[];
        PhotonGameControlCommunicator[] gameControlCommunicators = FindObjectsOfType(typeof(PhotonGameControlCommunicator)) as PhotonGameControlCommunicator[];
        Debug.Log("Objetos ControlComm "+controlCommunicators.Length+" Obejtos GameControl "+gameControlCommunicators.Length);

        foreach (PhotonControlCommunicator photonObject in controlCommunicators)
        {
            Debug.Log("Destruyendo Control"+photonObject.gameObject.name);
            Destroy(photonObject.gameObject);
            Debug.Log("Destruido");
        }
        foreach (PhotonGameControlCommunicator photonObject in gameControlCommunicators)
        {
            Debug.Log("Destruyendo GameControl" + photonObject.gameObject.name);
            Destroy(photonObject.gameObject);
            Debug.Log("Destruido");
        }
    }

    void OnDisconnectedFromPhoton()
    {
        Screen.sleepTimeout = SleepTimeout.SystemSetting; 


        Debug.Log("desconectado");
        // Hands ROOM_CODE to the UI on every disconnect, whatever its cause.
        uiManager.UpdateUserInfo(UIManager.PanelState.ROOM_CODE);
        // Set again so that the first master switch of the next session is also ignored.
        _bFirstTime = true;

    }

    void OnConnectionFail()
    {
    }

    void OnFailedToConnectToPhoton()
    {
    }

    void OnPhotonPlayerConnected()
    {

    }

    void OnPhotonPlayerDisconnected()
    {

    }

    void OnConnectedToMaster()
    {

    }
}
