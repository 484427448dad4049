/*
 * Connects the control-point web service to the Unity UI. LordedorLogin, GetLordedorProfile and
 * RegisterInRoom each start a CpApi coroutine, and the matching completion handler writes the
 * result into UIManager labels or dialogs. A successful login fills the name labels from the
 * Facebook object held by UIManager, then chains a profile request. That profile handler
 * overwrites the labels with the nickname and stats and switches to NextPanel. A successful room
 * registration passes the room address to PhotonManager.PhotonConnect. setUiManager must be called
 * before any completion arrives, because every handler dereferences _uiManager.
 */
using System;
using Lordedor.Cp.Api;
using Lordedor.Common;
using UnityEngine;

public class ControlPointManager : MonoBehaviour
{
    private UIManager _uiManager;
    /// <summary>
    /// Holds the room data from the last successful registration, stored as
    /// _cpApi_RegisterInRoomCompleted unpacks it.
    /// </summary>
    private Lordedor.Common.GamePointInfo _rGamePointInfo;

    /// <summary>
    /// Only the profile handler sets this, so it stays null until the first profile request
    /// completes.
    /// </summary>
    public Lordedor.Common.UserProfile Userprofile { get; set; }
    
    /// <summary>
    /// The profile handler switches to this panel after filling the labels; UpdateUserInfo sets it
    /// before it requests the profile.
    /// </summary>
    public UIManager.PanelState NextPanel;
    private string _sShow = String.Empty;
    /// <summary>
    /// Static, holding the first and middle name from the last successful login, without the last
    /// name.
    /// </summary>
    public static string sPlayerName;
    /// <summary>
    /// Static copy of the profile's LevelID, refreshed on each profile result.
    /// </summary>
    public static int sActualLevel;
    /// <summary>
    /// While this is false, getDialyBonus reports the service's first-time-in-day value; once it is
    /// true, getDialyBonus returns false.
    /// </summary>
    public bool bDialyBonusFlag;
    private readonly CpApi _cpApi = new CpApi("https://gameservice.example/controlpoint.asmx");
    string _sRoomCode = String.Empty;

    // Use this for initialization
    void Start()
    {
        // Restores the OS sleep setting, since PhotonManager switches to NeverSleep while
        // connected to Photon.
        Screen.sleepTimeout = SleepTimeout.SystemSetting; 
        
        // The handlers are attached here, so requests must start only after Start has run for
        // their results to reach this component.
        _cpApi.LoginCompleted += _cpApi_LoginCompleted;
        _cpApi.RegisterInRoomCompleted += _cpApi_RegisterInRoomCompleted;
        _cpApi.GetUserProfileCompleted += _cpApi_GetUserProfileCompleted;
    }

    /// <summary>
    /// Passes the service value through only while the flag is false. For example, flag false with
    /// FirstTimeInDay true gives true; flag true gives false whatever the service says.
    /// </summary>
    public bool getDialyBonus()
    {
        if (bDialyBonusFlag == false)
        {
            return _cpApi.FirstTimeInDay;
        }
        return false;
    }

    /// <summary>
    /// Stores the UI target that all three completion handlers write to.
    /// </summary>
    public void setUiManager(UIManager _uiManager)
    {
        this._uiManager = _uiManager;
        Debug.Log("Control Point asignado correctamente");
    }

    /// <summary>
    /// Runs when LoginAsync finishes, reading UserState as the login success flag. Only true and
    /// not cancelled leads on to the profile request; both failure paths log out of Facebook and
    /// show the token-error dialog.
    /// </summary>
    void _cpApi_LoginCompleted(object sender, AsyncCompletedEventArgs e)
    {
        string sFirstName = string.Empty;
        string sMiddleName = string.Empty;
        string sLastName = string.Empty;
        if (((bool)e.UserState) == true)
        {
            if (e.Cancelled == false)
            {

                try
                {
                    // Drops the first and last character of the field's text, the quotes around a
                    // JSON string value: "\"Ana\"" (length 5) becomes Substring(1, 3) = Ana.
                    sFirstName  = _uiManager.jsFbObject.GetField("first_name").ToString();
                    sFirstName = sFirstName.Substring (1, sFirstName.Length -2);

                }
                catch 
                {
                    // Any throw while reading or trimming, including Substring on text shorter
                    // than two characters, leaves this part empty instead of aborting the login.
                    sFirstName = string.Empty;
                }
                try
                {
                    sMiddleName = _uiManager.jsFbObject.GetField("middle_name").ToString();
                    sMiddleName = sMiddleName.Substring(1, sMiddleName.Length -2);
                }
                catch
                {
                    sMiddleName = string.Empty;
                }
                try
                {

                    sLastName = _uiManager.jsFbObject.GetField("last_name").ToString();
                    sLastName = sLastName.Substring(1, sLastName.Length - 2);
                }
                catch
                {
                    sLastName = string.Empty;
                }

                // One chained assignment puts the full name in four labels; an empty middle name
                // leaves two spaces between the first and last names.
                _uiManager.lblResultsName.text
                    = _uiManager.lblName.text
                    = _uiManager.lblNameCS.text
                    = _uiManager.lblNameLoading.text
                    = sFirstName + " " + sMiddleName + " " + sLastName;
                
                sPlayerName = sFirstName + " "+sMiddleName;

                // Chains the profile request, whose handler replaces these labels with the service
                // nickname.
                StartCoroutine(_cpApi.GetUserProfileAsync());
            }
            else
            {
                // The service reported a failure, so e.Error is appended to the log text before
                // logging out.
                ShowResult("Error: " + e.Error);
                FacebookAndroid.logout();
                _uiManager.ShowLoadingDialog("Token Error", "Please try to\n log in again", true, false);
            }
        }
        else
        {
            FacebookAndroid.logout();
            _uiManager.ShowLoadingDialog("Token Error", "Please try to\n log in again", true, false);
        }

    }

    /// <summary>
    /// Runs when RegisterInRoomAsync finishes; on success, UserState carries the GamePointInfo
    /// whose Room gives the Photon address, port and room name.
    /// </summary>
    void _cpApi_RegisterInRoomCompleted(object sender, AsyncCompletedEventArgs e)
    {
        if (e != null)
        {
            if (e.Cancelled == false)
            {
                try
                {
                    _rGamePointInfo = (GamePointInfo)e.UserState;
                    Lordedor.Common.LordedorRoom rLordedorRoom = _rGamePointInfo.Room;
					// Connects with an empty app ID and game version "0.1"; PhotonManager keeps
					// the room name and joins that room once the lobby is reached.
					PhotonManager.PhotonConnect(rLordedorRoom.Address, rLordedorRoom.Port, string.Empty, "0.1", rLordedorRoom.Name);
                }
                catch (Exception eEx)
                {
                    // A UserState of another type, or a null Room, ends here with the generic
                    // connection dialog.
                    _uiManager.ShowLoadingDialog("Connection Error", "try again\n connecting to server", true, false);
                }
            }
            else
            {
                // Error is cast to LordedorException. A room that refuses this player
                // (AuthorizationError, CheckErrors case -4) shows the same dialog as a wrong code.
                switch (((LordedorException)(e.Error)).ErrorCode)
                {
                    case LordedorException.ErrorCodes.AuthorizationError:
                    case LordedorException.ErrorCodes.InvalidOperationError:
                        _uiManager.ShowLoadingDialog("Invalid Code", "try again!", true, false);
                        break;
                    case LordedorException.ErrorCodes.AuthenticationError:
                        _uiManager.ShowLoadingDialog("Invalid Session", "Your session \n has expired", true, false);
                        break;
                    case LordedorException.ErrorCodes.Unknown:
                        _uiManager.ShowLoadingDialog("Connection Error", "try again\n connecting to server", true, false);
                        break;
                    // Codes not listed above, such as FacebookTokenExpired or RoomError, show no
                    // dialog at all.
                    default:
                        break;

                }

            }
        }
        else
        {
            // A null argument is handled like a connection failure.
            _uiManager.ShowLoadingDialog("Connection Error", "try again\n connecting to server", true, false);

        }

    }

    /// <summary>
    /// Runs when a profile request finishes, whether it was started by the login handler or by
    /// UpdateUserInfo.
    /// </summary>
    void _cpApi_GetUserProfileCompleted(object sender, AsyncCompletedEventArgs e)
    {
        if (e.Cancelled == false)
        {
            try
            {
                // Overwrites the login name shown in the labels with the service nickname.
                Userprofile = (UserProfile)e.UserState;
                _uiManager.lblName.text
                    = _uiManager.lblResultsName.text
                    = _uiManager.lblNameLoading.text
                    = _uiManager.lblNameCS.text
                    = Userprofile.Nickname;
                // For example, Cash 250 displays as "$ 250".
                _uiManager.lblCash.text = "$ " + Userprofile.Cash;
                _uiManager.lblResultsLevel.text
                = _uiManager.lblUserLevel.text
                = "Level " + Userprofile.LevelID;
                _uiManager.lblUserScore.text = Userprofile.Score.ToString();

                sActualLevel = Userprofile.LevelID;

                // Each listed state is forwarded unchanged to SwitchPanel; any other value leaves
                // the current panel as it is.
                switch (NextPanel)
                {
                    case UIManager.PanelState.ROOM_CODE:
                        _uiManager.SwitchPanel(UIManager.PanelState.ROOM_CODE);
                        break;
                    case UIManager.PanelState.RESULTS:
                        _uiManager.SwitchPanel(UIManager.PanelState.RESULTS);
                        break;
                    case UIManager.PanelState.MASTER:
                        _uiManager.SwitchPanel(UIManager.PanelState.MASTER);
                        break;
                    case UIManager.PanelState.LOADING:
                        _uiManager.SwitchPanel(UIManager.PanelState.LOADING);
                        break;
                    case UIManager.PanelState.FACEBOOK_LOGIN:
                        _uiManager.SwitchPanel(UIManager.PanelState.FACEBOOK_LOGIN);
                        break;
                    case UIManager.PanelState.CONTROL_SELECTION:
                        _uiManager.SwitchPanel(UIManager.PanelState.CONTROL_SELECTION);
                        break;
                    case UIManager.PanelState.ACCELEROMETER_CONTROL:
                        _uiManager.SwitchPanel(UIManager.PanelState.ACCELEROMETER_CONTROL);
                        break;
                    default:
                        break;
                }


            }
            catch (Exception eEx)
            {
                // A UserState of an unexpected type, or a null label, ends here with the
                // connection dialog.
                _uiManager.ShowLoadingDialog("Connection Error", "try again\n connecting to server", true, false);
            }

        }
        else
        {
            // A cancelled profile result is only logged; no dialog is shown.
            ShowResult("Error: " + e.Error);
        }
    }

    void OnGUI()
    {
        
    }

    /// <summary>
    /// The panel switch that follows uses whatever NextPanel already holds.
    /// </summary>
    public void GetLordedorProfile()
    {
        StartCoroutine(_cpApi.GetUserProfileAsync());
    }
    
    /// <summary>
    /// The token is passed to the service unchanged; the result arrives in _cpApi_LoginCompleted.
    /// </summary>
    public void LordedorLogin(string sToken)
    {
        StartCoroutine(_cpApi.LoginAsync(sToken));
    }

    /// <summary>
    /// The outcome for this room code arrives in _cpApi_RegisterInRoomCompleted.
    /// </summary>
    public void RegisterInRoom(string sRoomcode)
    {
        StartCoroutine(_cpApi.RegisterInRoomAsync(sRoomcode));
    }

    /// <summary>
    /// Prints the message and also appends it, on a new line, to _sShow.
    /// </summary>
    private void ShowResult(string sResult)
    {
        print(sResult);
        _sShow += "\n " + sResult;
    }

    /// <summary>
    /// NextPanel must be set before the request, so that the profile handler switches to
    /// panelState.
    /// </summary>
    public void UpdateUserInfo(UIManager.PanelState panelState)
    {
        NextPanel = panelState;
        GetLordedorProfile();
    }

    



}
