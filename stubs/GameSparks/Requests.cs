// Stand-in for the GameSparks client: not its code; written from what the game's scripts call.
using System;
using System.Collections.Generic;
using GameSparks.Api.Responses;
using GameSparks.Core;

namespace GameSparks.Api.Requests
{
    /// <summary>A sign-in request; on success the device's session is signed in as the player.</summary>
    public abstract class AuthenticationRequest
    {
        /// <summary>The player the service signs in, or null when it refuses.</summary>
        protected abstract string Authenticate(GSServer aServer);

        public void Send(Action<AuthenticationResponse> aCallback)
        {
            Send(aCallback, aCallback);
        }

        /// <summary>
        /// The callback runs at once, inside Send, with the answer from the in-process GSServer.
        /// The GameSparks client instead sends the request over the network and calls back later,
        /// when the response arrives.
        /// </summary>
        public void Send(Action<AuthenticationResponse> aSuccess, Action<AuthenticationResponse> aError)
        {
            GSServer server = GSServer.Instance;
            string userId = server.IsReachable ? Authenticate(server) : null;
            if (userId == null)
            {
                string error = server.IsReachable ? "UNRECOGNISED" : "timeout";
                if (aError != null)
                    aError(new AuthenticationResponse(null, new GSData(new Dictionary<string, object> { { "error", error } })));
                return;
            }
            GS.SignedIn(userId);
            if (aSuccess != null)
                aSuccess(new AuthenticationResponse(userId, null));
        }
    }

    public class DeviceAuthenticationRequest : AuthenticationRequest
    {
        protected override string Authenticate(GSServer aServer)
        {
            return aServer.AuthenticateDevice(GS.GSPlatform.DeviceId);
        }
    }

    public class GooglePlayConnectRequest : AuthenticationRequest
    {
        private string m_AccessToken;
        private string m_DisplayName;

        public GooglePlayConnectRequest SetAccessToken(string aAccessToken)
        {
            m_AccessToken = aAccessToken;
            return this;
        }

        public GooglePlayConnectRequest SetDisplayName(string aDisplayName)
        {
            m_DisplayName = aDisplayName;
            return this;
        }

        protected override string Authenticate(GSServer aServer)
        {
            return aServer.AuthenticateGooglePlay(m_AccessToken, m_DisplayName);
        }
    }

    /// <summary>Runs one of the game's server scripts, by event key, as the signed-in player.</summary>
    public class LogEventRequest
    {
        private string m_EventKey;
        private readonly GSData m_Attributes = new GSData();

        public LogEventRequest SetEventKey(string aEventKey)
        {
            m_EventKey = aEventKey;
            return this;
        }

        public LogEventRequest SetEventAttribute(string aName, string aValue)
        {
            m_Attributes.BaseData[aName] = aValue;
            return this;
        }

        public LogEventRequest SetEventAttribute(string aName, long aValue)
        {
            m_Attributes.BaseData[aName] = aValue;
            return this;
        }

        public void Send(Action<LogEventResponse> aCallback)
        {
            Send(aCallback, aCallback);
        }

        public void Send(Action<LogEventResponse> aSuccess, Action<LogEventResponse> aError)
        {
            GSServer server = GSServer.Instance;
            string error = !server.IsReachable ? "timeout" : !GS.Authenticated ? "NOTAUTHORIZED" : null;
            GSData scriptData = error == null ? server.HandleEvent(GS.GSPlatform.UserId, m_EventKey, m_Attributes) : null;
            if (error == null && scriptData == null)
                error = "INVALID eventKey " + m_EventKey;
            if (error != null)
            {
                if (aError != null)
                    aError(new LogEventResponse(null, new GSData(new Dictionary<string, object> { { "error", error } })));
                return;
            }
            if (aSuccess != null)
                aSuccess(new LogEventResponse(scriptData, null));
        }
    }
}

namespace GameSparks.Api.Responses
{
    public class AuthenticationResponse
    {
        public AuthenticationResponse(string aUserId, GSData aErrors)
        {
            UserId = aUserId;
            Errors = aErrors;
        }

        public string UserId { get; private set; }
        public GSData Errors { get; private set; }
        public bool HasErrors { get { return Errors != null; } }
    }

    public class LogEventResponse
    {
        public LogEventResponse(GSData aScriptData, GSData aErrors)
        {
            ScriptData = aScriptData;
            Errors = aErrors;
        }

        public GSData ScriptData { get; private set; }
        public GSData Errors { get; private set; }
        public bool HasErrors { get { return Errors != null; } }
    }
}
