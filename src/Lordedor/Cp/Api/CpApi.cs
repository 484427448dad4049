using System;
using System.Collections;
using System.Globalization;
using Lordedor.Common;
using UnityEngine;

namespace Lordedor.Cp.Api
{
    public class CpApi
    {
        /// <summary>
        /// Each login replaces this with the decoded reply, which is null when BinDeserialize
        /// fails; the properties below check for that null.
        /// </summary>
        private ControlPointSession _cpSession = new ControlPointSession();
        /// <summary>
        /// RegisterInRoom and RegisterInRoomAsync both replace this with the latest decoded room
        /// registration.
        /// </summary>
        private GamePointInfo _gpInfo = new GamePointInfo();
        /// <summary>
        /// Only the blocking GetUserProfile writes this; the coroutine version hands its profile
        /// out through the event instead.
        /// </summary>
        private UserProfile _userProfile = new UserProfile();
        /// <summary>
        /// Endpoint paths such as /Login2 are joined by plain concatenation, so a base ending in a
        /// slash yields a doubled slash.
        /// </summary>
        private readonly string _sBaseUrl;
        public CpApi(string sUrl)
        {
            _sBaseUrl = sUrl;
        }

        /// <summary>
        /// Reads 0 when the last login reply could not be decoded and left the session null.
        /// </summary>
        public int UserID
        {
            get
            {
                return _cpSession != null ? _cpSession.UserID : 0;
            }
        }

        /// <summary>
        /// Every call after login checks this first; it is false after a failed decode as well as
        /// for a session whose ValidSession is false.
        /// </summary>
        public bool IsAuthenticate
        {
            get
            {
                return _cpSession != null && _cpSession.ValidSession;
            }
        }

        /// <summary>
        /// Passes on the session's flag, or false when there is no session.
        /// </summary>
        public bool FirstTimeInDay
        {
            get
            {
                return _cpSession != null && _cpSession.FirstTimeInDay;
            }
        }

        /// <summary>
        /// Blocking round trip to the /Test endpoint with two form fields; returns the raw reply
        /// text, or null on a transport error or any exception.
        /// </summary>
        public string Test(string s1, string s2)
        {
            try
            {
                string sUrl = _sBaseUrl + "/Test";

                var form = new WWWForm();
                form.AddField("s1", s1);
                form.AddField("s2", s2);
                var www = new WWW(sUrl, form);
                // Holds the calling thread until the request completes; every blocking method
                // below waits the same way.
                while (!www.isDone)
                {
                }
                // A non-null error string marks a failed request, and the body is not read in that
                // case.
                if (www.error != null)
                    return null;

                return www.text;
            }
            catch (Exception)
            {
                return null;
            }
        }

        #region [ Login ]

            #region [ Sync ]

            /// <summary>
            /// Returns false on a transport error and leaves the existing session untouched;
            /// otherwise the reply replaces the session, so a reply that cannot be decoded leaves
            /// IsAuthenticate false.
            /// </summary>
            public bool Login(string sFacebookToken)
            {
                try
                {
                    string url = _sBaseUrl + "/Login2";

                    var form = new WWWForm();
                    // The token is the only field sent; the reply has to be base64 inside an XML
                    // root element, because that is the form BinDeserialize reads.
                    form.AddField("sFacebookToken", sFacebookToken);
                    var www = new WWW(url, form);
                    while (!www.isDone)
                    {
                    }
                    if (www.error != null)
                        return false;

                    // BinDeserialize returns null instead of throwing on a bad reply, and casting
                    // null succeeds, so a failed decode shows up only as a null session.
                    _cpSession = (ControlPointSession)LordedorSerializer.BinDeserialize(www.text, typeof(ControlPointSession));
                    return IsAuthenticate;
                }
                catch (Exception e)
                {
                    // Only exceptions reach this catch, not transport errors; the original
                    // exception is kept as the inner exception.
                    throw new LordedorException(LordedorException.ErrorCodes.Unknown, "Error calling service", e);
                }
            }

            #endregion [ Sync ]

            #region [ Async ]

            /// <summary>
            /// Nothing happens until a caller runs the enumerator, for example with StartCoroutine;
            /// LoginCompleted is raised once, when the enumerator finishes.
            /// </summary>
            public IEnumerator LoginAsync(string sFacebookToken)
            {
                var evntArgs = new AsyncCompletedEventArgs();
                String sUrl = _sBaseUrl + "/Login2";

                var form = new WWWForm();
                form.AddField("sFacebookToken", sFacebookToken);
                var www = new WWW(sUrl, form);

                // Yielding the WWW suspends the coroutine until the request is done, so the code
                // below always sees a finished response.
                yield return www;
                if (www.error != null)
                {
                    // A transport error leaves the stored session unchanged.
                    evntArgs.Error = new LordedorException(LordedorException.ErrorCodes.Unknown, www.error);
                    evntArgs.Cancelled = true;
                }
                else
                {
                    try
                    {
                        // The session is overwritten before it is checked, so a null result makes
                        // the next line throw NullReferenceException; the catch reports that as an
                        // Error with Cancelled set.
                        _cpSession = (ControlPointSession)LordedorSerializer.BinDeserialize(www.text, typeof(ControlPointSession));
                        // UserState carries the session's ValidSession flag as a boxed bool, not
                        // the session itself.
                        evntArgs.UserState = _cpSession.ValidSession;
                        // The args go by ref, so CheckErrors can set or replace them based on the
                        // returned user ID.
                        AsyncCompletedEventArgs.CheckErrors(ref evntArgs, _cpSession.UserID);
                    }
                    catch (Exception e)
                    {
                        evntArgs.Error = new LordedorException(LordedorException.ErrorCodes.Unknown, "Error Serializing GamePointSession in LoginAsync", e);
                        evntArgs.Cancelled = true;
                    }
                }
                //Event
                if (LoginCompleted != null)
                    LoginCompleted(this, evntArgs);
            }

            /// <summary>
            /// Every completion event on this class uses this signature; the sender is this CpApi
            /// instance.
            /// </summary>
            public delegate void AsyncCompleteEventHandler(object sender, AsyncCompletedEventArgs e);
            /// <summary>
            /// Raised at the end of LoginAsync on success and on failure; a handler should read
            /// Error and Cancelled before treating UserState as a bool.
            /// </summary>
            public event AsyncCompleteEventHandler LoginCompleted;
            #endregion [ Async ]

        #endregion [ Login ]

        #region [ GetUserProfile ]

            #region [ Sync ]

            /// <summary>
            /// The authentication check sits outside the try, so a caller who is not logged in gets
            /// AuthenticationError directly, while failures inside are rewrapped as Unknown. A
            /// transport error or a reply that cannot be decoded returns null.
            /// </summary>
            public UserProfile GetUserProfile()
            {
                if (IsAuthenticate)
                {
                    try
                    {
                        string url = _sBaseUrl + "/GetUserProfile2";

                        var form = new WWWForm();
                        // SessionKey comes from the session stored by the last login, and a new
                        // login replaces it for later calls.
                        form.AddField("sSessionKey", _cpSession.SessionKey);
                        var www = new WWW(url, form);
                        while (!www.isDone)
                        {
                        }
                        if (www.error != null)
                            return null;

                        // Replaces the cached profile even when decoding yields null.
                        _userProfile = (UserProfile)LordedorSerializer.BinDeserialize(www.text, typeof(UserProfile));
                        return _userProfile;
                    }
                    catch (Exception e)
                    {
                        throw new LordedorException(LordedorException.ErrorCodes.Unknown, "Error calling GetUserProfile", e);
                    }
                }
                throw new LordedorException(LordedorException.ErrorCodes.AuthenticationError, "User is not authenticated");
            }

            #endregion [ Sync ]

            #region [ Async ]

            /// <summary>
            /// When the user is not authenticated, no request is sent, yet GetUserProfileCompleted
            /// is still raised with Error and Cancelled set.
            /// </summary>
            public IEnumerator GetUserProfileAsync()
            {
                var evntArgs = new AsyncCompletedEventArgs();
                if (IsAuthenticate)
                {
                    String sUrl = _sBaseUrl + "/GetUserProfile2";

                    var form = new WWWForm();
                    form.AddField("sSessionKey", _cpSession.SessionKey);
                    var www = new WWW(sUrl, form);

                    yield return www;
                    if (www.error != null)
                    {
                        evntArgs.Error = new LordedorException(LordedorException.ErrorCodes.Unknown, www.error);
                        evntArgs.Cancelled = true;
                    }
                    else
                    {
                        try
                        {
                            // Kept in a local, not in _userProfile; a null result makes the UserID
                            // read below throw, and the catch handles it.
                            var userProfile = (UserProfile)LordedorSerializer.BinDeserialize(www.text, typeof(UserProfile));
                            // UserState is the UserProfile object itself.
                            evntArgs.UserState = userProfile;
                            AsyncCompletedEventArgs.CheckErrors(ref evntArgs, userProfile.UserID);
                        }
                        catch (Exception e)
                        {
                            evntArgs.Error = new LordedorException(LordedorException.ErrorCodes.Unknown, "Error Serializing UserProfile in GetUserProfileAsync", e);
                            evntArgs.Cancelled = true;
                        }
                    }
                }
                else
                {
                    evntArgs.Error = new LordedorException(LordedorException.ErrorCodes.AuthenticationError, "User is not authenticated");
                    evntArgs.Cancelled = true;
                }
                //Event
                if (GetUserProfileCompleted != null)
                    GetUserProfileCompleted(this, evntArgs);
            }

            /// <summary>
            /// Raised at the end of GetUserProfileAsync on every path; on success UserState is a
            /// UserProfile.
            /// </summary>
            public event AsyncCompleteEventHandler GetUserProfileCompleted;
            #endregion [ Async ]

        #endregion [ GetUserProfile ]

        #region [ RegisterInRoom ]

            #region [ Sync ]

            /// <summary>
            /// Sends the session key together with the room code. Returns null on a transport error
            /// or a reply that cannot be decoded, throws AuthenticationError before any request
            /// when not logged in, and rewraps other exceptions as Unknown.
            /// </summary>
            public GamePointInfo RegisterInRoom(String sRoomCode)
            {
                if (IsAuthenticate)
                {
                    try
                    {
                        string url = _sBaseUrl + "/RegisterInRoom2";

                        var form = new WWWForm();
                        form.AddField("sSessionKey", _cpSession.SessionKey);
                        form.AddField("sRoomCode", sRoomCode);

                        var www = new WWW(url, form);
                        while (!www.isDone)
                        {
                        }
                        if (www.error != null)
                            return null;

                        // Stored in _gpInfo even when null, so a failed decode clears the previous
                        // registration.
                        _gpInfo = (GamePointInfo)LordedorSerializer.BinDeserialize(www.text, typeof(GamePointInfo));
                        return _gpInfo;
                    }
                    catch (Exception e)
                    {
                        throw new LordedorException(LordedorException.ErrorCodes.Unknown, "Error calling RegisterInRoom", e);
                    }
                }
                throw new LordedorException(LordedorException.ErrorCodes.AuthenticationError, "User is not authenticated");
            }

            #endregion [ Sync ]

            #region [ Async ]

            /// <summary>
            /// Follows the same flow as RegisterInRoom but reports through RegisterInRoomCompleted
            /// instead of returning a value.
            /// </summary>
            public IEnumerator RegisterInRoomAsync(string sRoomCode)
            {
                var evntArgs = new AsyncCompletedEventArgs();
                if (IsAuthenticate)
                {
                    String sUrl = _sBaseUrl + "/RegisterInRoom2";

                    var form = new WWWForm();
                    form.AddField("sSessionKey", _cpSession.SessionKey);
                    form.AddField("sRoomCode", sRoomCode);
                    var www = new WWW(sUrl, form);
                    
                    yield return www;
                    if (www.error != null)
                    {
                        evntArgs.Error = new LordedorException(LordedorException.ErrorCodes.Unknown, www.error);
                        evntArgs.Cancelled = true;
                    }
                    else
                    {
                        try
                        {
                            // Written to _gpInfo before use, so a null result clears the stored
                            // registration and also makes the GamePointActorID read below throw
                            // into the catch.
                            _gpInfo = (GamePointInfo)LordedorSerializer.BinDeserialize(www.text, typeof(GamePointInfo));
                            evntArgs.UserState = _gpInfo;
                            // Here CheckErrors receives GamePointActorID, not a user ID.
                            AsyncCompletedEventArgs.CheckErrors(ref evntArgs, _gpInfo.GamePointActorID);
                        }
                        catch (Exception e)
                        {
                            evntArgs.Error = new LordedorException(LordedorException.ErrorCodes.Unknown, "Error Serializing GamePointInfo in GetPointInfoAsync", e);
                            evntArgs.Cancelled = true;
                        }
                    }
                }
                else
                {
                    evntArgs.Error = new LordedorException(LordedorException.ErrorCodes.AuthenticationError, "User is not authenticated");
                    evntArgs.Cancelled = true;
                }
                //Event
                if (RegisterInRoomCompleted != null)
                    RegisterInRoomCompleted(this, evntArgs);
            }

            /// <summary>
            /// On success UserState holds the GamePointInfo.
            /// </summary>
            public event AsyncCompleteEventHandler RegisterInRoomCompleted;
            #endregion [ Async ]

        #endregion [ RegisterInRoom ]
        #region [ SetPref ]

            #region [ SetPref Int ]

                #region [ Sync ]

                /// <summary>
                /// Unlike the getters, a transport error throws here. The LordedorException raised
                /// inside the try is caught below and rewrapped, so the caller sees "Error calling
                /// SetPref" with the transport message on InnerException; an authentication failure
                /// is thrown outside the try and is not wrapped.
                /// </summary>
                public void SetPref(String sKey, int iValue)
                {
                    if (IsAuthenticate)
                    {
                        try
                        {
                            string url = _sBaseUrl + "/SetIntPref";

                            var form = new WWWForm();
                            form.AddField("sSessionKey", _cpSession.SessionKey);
                            form.AddField("sKey", sKey);
                            // The int overload of AddField sends the value as text, for example 42
                            // goes out as "42".
                            form.AddField("iValue", iValue);

                            var www = new WWW(url, form);
                            while (!www.isDone)
                            {
                            }
                            if (www.error != null)
                                throw new LordedorException(LordedorException.ErrorCodes.Unknown, www.error);
                            return;
                        }
                        catch (Exception e)
                        {
                            throw new LordedorException(LordedorException.ErrorCodes.Unknown, "Error calling SetPref", e);
                        }
                    }
                    throw new LordedorException(LordedorException.ErrorCodes.AuthenticationError, "User is not authenticated");
                }

                #endregion [ Sync ]

                #region [ Async ]

                /// <summary>
                /// The reply body is never read. Success sets no UserState, and SetPrefCompleted is
                /// raised whether the request succeeded or failed.
                /// </summary>
                public IEnumerator SetPrefAsync(String sKey, int iValue)
                {
                    var evntArgs = new AsyncCompletedEventArgs();
                    if (IsAuthenticate)
                    {
                        String url = _sBaseUrl + "/SetIntPref";
                        var form = new WWWForm();
                        form.AddField("sSessionKey", _cpSession.SessionKey);
                        form.AddField("sKey", sKey);
                        form.AddField("iValue", iValue);

                        var www = new WWW(url, form);

                        yield return www;
                        if (www.error != null)
                        {
                            evntArgs.Error = new LordedorException(LordedorException.ErrorCodes.Unknown, www.error);
                            evntArgs.Cancelled = true;
                        }
                    }
                    else
                    {
                        evntArgs.Error = new LordedorException(LordedorException.ErrorCodes.AuthenticationError, "User is not authenticated");
                        evntArgs.Cancelled = true;
                    }
                    //Event
                    if (SetPrefCompleted != null)
                        SetPrefCompleted(this, evntArgs);
                }
                #endregion [ Async ]
            #endregion [ SetPref Int ]
            #region [ SetPref Float ]

                #region [ Sync ]

                /// <summary>
                /// Same flow as the int setter; the float is formatted with the invariant culture,
                /// so 1.5f goes out as "1.5" even where the current culture would write "1,5".
                /// </summary>
                public void SetPref(String sKey, float fValue)
                {
                    if (IsAuthenticate)
                    {
                        try
                        {
                            string url = _sBaseUrl + "/SetFloatPref";

                            var form = new WWWForm();
                            form.AddField("sSessionKey", _cpSession.SessionKey);
                            form.AddField("sKey", sKey);
                            form.AddField("fValue", fValue.ToString(CultureInfo.InvariantCulture));

                            var www = new WWW(url, form);
                            while (!www.isDone)
                            {
                            }
                            if (www.error != null)
                                throw new LordedorException(LordedorException.ErrorCodes.Unknown, www.error);
                            return;
                        }
                        catch (Exception e)
                        {
                            throw new LordedorException(LordedorException.ErrorCodes.Unknown, "Error calling SetPref", e);
                        }
                    }
                    throw new LordedorException(LordedorException.ErrorCodes.AuthenticationError, "User is not authenticated");
                }

                #endregion [ Sync ]

                #region [ Async ]

                /// <summary>
                /// Raises the same SetPrefCompleted event as the int and string overloads, so
                /// nothing in the args set here shows which key or type finished.
                /// </summary>
                public IEnumerator SetPrefAsync(String sKey, float fValue)
                {
                    var evntArgs = new AsyncCompletedEventArgs();
                    if (IsAuthenticate)
                    {
                        String url = _sBaseUrl + "/SetFloatPref";
                        var form = new WWWForm();
                        form.AddField("sSessionKey", _cpSession.SessionKey);
                        form.AddField("sKey", sKey);
                        form.AddField("fValue", fValue.ToString(CultureInfo.InvariantCulture));
                        var www = new WWW(url, form);

                        yield return www;
                        if (www.error != null)
                        {
                            evntArgs.Error = new LordedorException(LordedorException.ErrorCodes.Unknown, www.error);
                            evntArgs.Cancelled = true;
                        }
                    }
                    else
                    {
                        evntArgs.Error = new LordedorException(LordedorException.ErrorCodes.AuthenticationError, "User is not authenticated");
                        evntArgs.Cancelled = true;
                    }
                    //Event
                    if (SetPrefCompleted != null)
                        SetPrefCompleted(this, evntArgs);
                }
                #endregion [ Async ]
            #endregion [ SetPref Float ]
            #region [ SetPref String ]

                #region [ Sync ]

                /// <summary>
                /// A failed request throws, as in the other blocking setters.
                /// </summary>
                public void SetPref(String sKey, string sValue)
                {
                    if (IsAuthenticate)
                    {
                        try
                        {
                            string url = _sBaseUrl + "/SetStringPref";

                            var form = new WWWForm();
                            form.AddField("sSessionKey", _cpSession.SessionKey);
                            form.AddField("sKey", sKey);
                            form.AddField("sValue", sValue);

                            var www = new WWW(url, form);
                            while (!www.isDone)
                            {
                            }
                            if (www.error != null)
                                throw new LordedorException(LordedorException.ErrorCodes.Unknown, www.error);
                            return;
                        }
                        catch (Exception e)
                        {
                            throw new LordedorException(LordedorException.ErrorCodes.Unknown, "Error calling SetPref", e);
                        }
                    }
                    throw new LordedorException(LordedorException.ErrorCodes.AuthenticationError, "User is not authenticated");
                }

                #endregion [ Sync ]

                #region [ Async ]

                /// <summary>
                /// Sends the string unchanged and, like the other setters, reports only transport
                /// or authentication failures.
                /// </summary>
                public IEnumerator SetPrefAsync(String sKey, string sValue)
                {
                    var evntArgs = new AsyncCompletedEventArgs();
                    if (IsAuthenticate)
                    {
                        String url = _sBaseUrl + "/SetStringPref";
                        var form = new WWWForm();
                        form.AddField("sSessionKey", _cpSession.SessionKey);
                        form.AddField("sKey", sKey);
                        form.AddField("sValue", sValue);
                        var www = new WWW(url, form);

                        yield return www;
                        if (www.error != null)
                        {
                            evntArgs.Error = new LordedorException(LordedorException.ErrorCodes.Unknown, www.error);
                            evntArgs.Cancelled = true;
                        }
                    }
                    else
                    {
                        evntArgs.Error = new LordedorException(LordedorException.ErrorCodes.AuthenticationError, "User is not authenticated");
                        evntArgs.Cancelled = true;
                    }
                    //Event
                    if (SetPrefCompleted != null)
                        SetPrefCompleted(this, evntArgs);
                }
                #endregion [ Async ]
            #endregion [ SetPref String ]

        #endregion [ SetPref ]
        #region [ GetPref ]

            #region [ GetPref Int ]

                #region [ Sync ]

                /// <summary>
                /// The server receives the default, and a transport error returns iDefaultValue. A
                /// parse failure yields 0.
                /// </summary>
                public int GetPref(String sKey, int iDefaultValue)
                {
                    if (IsAuthenticate)
                    {
                        try
                        {
                            string url = _sBaseUrl + "/GetIntPref";

                            var form = new WWWForm();
                            form.AddField("sSessionKey", _cpSession.SessionKey);
                            form.AddField("sKey", sKey);
                            form.AddField("iDefaultValue", iDefaultValue);

                            var www = new WWW(url, form);
                            while (!www.isDone)
                            {
                            }
                            // Only a failed request returns the caller's default. With
                            // iDefaultValue 5, an unreachable server gives 5, but a reply whose
                            // text does not parse gives 0 from XmlToInt.
                            if (www.error != null)
                                return iDefaultValue;

                            return LordedorSerializer.XmlToInt(www.text);
                        }
                        catch (Exception e)
                        {
                            throw new LordedorException(LordedorException.ErrorCodes.Unknown, "Error calling GetPref", e);
                        }
                    }
                    throw new LordedorException(LordedorException.ErrorCodes.AuthenticationError, "User is not authenticated");
                }

                #endregion [ Sync ]

                #region [ Async ]

                /// <summary>
                /// Unlike the blocking version, a transport error does not supply the default; it
                /// sets Error and Cancelled and leaves UserState unset.
                /// </summary>
                public IEnumerator GetPrefAsync(String sKey, int iDefaultValue)
                {
                    var evntArgs = new AsyncCompletedEventArgs();

                    if (IsAuthenticate)
                    {
                        String sUrl = _sBaseUrl + "/GetIntPref";

                        var form = new WWWForm();
                        form.AddField("sSessionKey", _cpSession.SessionKey);
                        form.AddField("sKey", sKey);
                        form.AddField("iDefaultValue", iDefaultValue);

                        var www = new WWW(sUrl, form);

                        yield return www;
                        if (www.error != null)
                        {
                            evntArgs.Error = new LordedorException(LordedorException.ErrorCodes.Unknown, www.error);
                            evntArgs.Cancelled = true;
                        }
                        else
                        {
                            try
                            {
                                // XmlToInt catches its own exceptions, so a malformed reply
                                // arrives as UserState 0 and does not reach this catch.
                                int iValue = LordedorSerializer.XmlToInt(www.text);
                                // Boxed as an int; the float and string overloads put a float or a
                                // string here, on the same GetPrefCompleted event.
                                evntArgs.UserState = iValue;
                            }
                            catch (Exception e)
                            {
                                evntArgs.Error = new LordedorException(LordedorException.ErrorCodes.Unknown, "Error Serializing www.text to Int in GetPrefAsync", e);
                                evntArgs.Cancelled = true;
                            }
                        }
                    }
                    else
                    {
                        evntArgs.Error = new LordedorException(LordedorException.ErrorCodes.AuthenticationError, "User is not authenticated");
                        evntArgs.Cancelled = true;
                    }
                    //Event
                    if (GetPrefCompleted != null)
                        GetPrefCompleted(this, evntArgs);
                }
                #endregion [ Async ]
            #endregion [ GetPref Int ]
            #region [ GetPref Float ]

                #region [ Sync ]

                /// <summary>
                /// A transport error returns fDefaultValue. The default is sent in the invariant
                /// format.
                /// </summary>
                public float GetPref(String sKey, float fDefaultValue)
                {
                    if (IsAuthenticate)
                    {
                        try
                        {
                            string url = _sBaseUrl + "/GetFloatPref";

                            var form = new WWWForm();
                            form.AddField("sSessionKey", _cpSession.SessionKey);
                            form.AddField("sKey", sKey);
                            form.AddField("fDefaultValue", fDefaultValue.ToString(CultureInfo.InvariantCulture));
                            var www = new WWW(url, form);

                            while (!www.isDone)
                            {
                            }
                            if (www.error != null)
                                return fDefaultValue;

                            // XmlToFloat returns 0 for a malformed body, so fDefaultValue comes
                            // back only when the request itself fails.
                            return LordedorSerializer.XmlToFloat(www.text);
                        }
                        catch (Exception e)
                        {
                            throw new LordedorException(LordedorException.ErrorCodes.Unknown, "Error calling GetPref", e);
                        }
                    }
                    throw new LordedorException(LordedorException.ErrorCodes.AuthenticationError, "User is not authenticated");
                }

                #endregion [ Sync ]

                #region [ Async ]

                /// <summary>
                /// A transport error sets Error and Cancelled, as in the int overload.
                /// </summary>
                public IEnumerator GetPrefAsync(String sKey, float fDefaultValue)
                {
                    var evntArgs = new AsyncCompletedEventArgs();
                    if (IsAuthenticate)
                    {

                        String sUrl = _sBaseUrl + "/GetFloatPref";

                        var form = new WWWForm();
                        form.AddField("sSessionKey", _cpSession.SessionKey);
                        form.AddField("sKey", sKey);
                        form.AddField("fDefaultValue", fDefaultValue.ToString(CultureInfo.InvariantCulture));

                        var www = new WWW(sUrl, form);

                        yield return www;
                        if (www.error != null)
                        {
                            evntArgs.Error = new LordedorException(LordedorException.ErrorCodes.Unknown, www.error);
                            evntArgs.Cancelled = true;
                        }
                        else
                        {
                            try
                            {
                                // XmlToFloat handles its own parse errors, so a bad body shows up
                                // as UserState 0f rather than as an Error.
                                float fValue = LordedorSerializer.XmlToFloat(www.text);
                                evntArgs.UserState = fValue;
                            }
                            catch (Exception e)
                            {
                                evntArgs.Error = new LordedorException(LordedorException.ErrorCodes.Unknown, "Error Serializing www.text to Int in GetPrefAsync", e);
                                evntArgs.Cancelled = true;
                            }
                        }
                    }
                    else
                    {
                        evntArgs.Error = new LordedorException(LordedorException.ErrorCodes.AuthenticationError, "User is not authenticated");
                        evntArgs.Cancelled = true;
                    }
                    //Event
                    if (GetPrefCompleted != null)
                        GetPrefCompleted(this, evntArgs);
                }
                #endregion [ Async ]
            #endregion [ GetPref Float ]
            #region [ GetPref String ]

                #region [ Sync ]

                /// <summary>
                /// A transport error returns sDefaultValue.
                /// </summary>
                public string GetPref(String sKey, string sDefaultValue)
                {
                    if (IsAuthenticate)
                    {
                        try
                        {
                            string url = _sBaseUrl + "/GetStringPref";

                            var form = new WWWForm();
                            form.AddField("sSessionKey", _cpSession.SessionKey);
                            form.AddField("sKey", sKey);
                            form.AddField("sDefaultValue", sDefaultValue);

                            var www = new WWW(url, form);
                            while (!www.isDone)
                            {
                            }
                            if (www.error != null)
                                return sDefaultValue;
                            // XmlToString returns the empty string for a malformed body or an
                            // empty root, never sDefaultValue.
                            return LordedorSerializer.XmlToString(www.text);
                        }
                        catch (Exception e)
                        {
                            throw new LordedorException(LordedorException.ErrorCodes.Unknown, "Error calling GetPref", e);
                        }
                    }
                    throw new LordedorException(LordedorException.ErrorCodes.AuthenticationError, "User is not authenticated");
                }

                #endregion [ Sync ]

                #region [ Async ]

                /// <summary>
                /// As with the float overload, a transport error sets Error and Cancelled.
                /// </summary>
                public IEnumerator GetPrefAsync(String sKey, string sDefaultValue)
                {
                    var evntArgs = new AsyncCompletedEventArgs();
                    if (IsAuthenticate)
                    {
                        String sUrl = _sBaseUrl + "/GetStringPref";

                        var form = new WWWForm();
                        form.AddField("sSessionKey", _cpSession.SessionKey);
                        form.AddField("sKey", sKey);
                        form.AddField("sDefaultValue", sDefaultValue);

                        var www = new WWW(sUrl, form);

                        yield return www;
                        if (www.error != null)
                        {
                            evntArgs.Error = new LordedorException(LordedorException.ErrorCodes.Unknown, www.error);
                            evntArgs.Cancelled = true;
                        }
                        else
                        {
                            try
                            {
                                // A malformed body arrives as an empty-string UserState, because
                                // XmlToString does not throw.
                                string sValue = LordedorSerializer.XmlToString(www.text);
                                evntArgs.UserState = sValue;
                            }
                            catch (Exception e)
                            {
                                evntArgs.Error = new LordedorException(LordedorException.ErrorCodes.Unknown, "Error Serializing www.text to Int in GetPrefAsync", e);
                                evntArgs.Cancelled = true;
                            }
                        }
                    }
                    else
                    {
                        evntArgs.Error = new LordedorException(LordedorException.ErrorCodes.AuthenticationError, "User is not authenticated");
                        evntArgs.Cancelled = true;
                    }
                    //Event
                    if (GetPrefCompleted != null)
                        GetPrefCompleted(this, evntArgs);
                }
                #endregion [ Async ]
            #endregion [ GetPref String ]

        #endregion [ GetPref ]

        #region [ SetPref/GetPref Complete ]
        /// <summary>
        /// The three SetPrefAsync overloads all raise this event, and none of them sets UserState.
        /// </summary>
        public event AsyncCompleteEventHandler SetPrefCompleted;
        /// <summary>
        /// The three GetPrefAsync overloads all raise this event, so a handler must check whether
        /// UserState holds an int, a float or a string.
        /// </summary>
        public event AsyncCompleteEventHandler GetPrefCompleted;
        #endregion [ SetPref/GetPref Complete ]
    }
}
