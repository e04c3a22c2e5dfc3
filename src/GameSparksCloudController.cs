/*
 * Implements ICloudController on GameSparks. Each server operation first goes through
 * Authenticate, then sends a LogEventRequest keyed by the operation name. It reports success to
 * the caller's callback from the response's HasErrors. FetchSaveStates caches the returned
 * save-state list in SaveStates; LoadFromCloud reads that cache by index and IsCloudSave checks
 * whether it exists. SaveToCloud and DeleteCloudSave only send events and leave the cache
 * untouched, so it can be stale until the next fetch.
 */
using GameSparks.Api.Requests;
using GameSparks.Core;
using System;
using System.Collections.Generic;

public class GameSparksCloudController : ICloudController
{
    /// <summary>
    /// Null until a fetch succeeds; each entry holds its saved text under JsonData and is addressed
    /// by list position.
    /// </summary>
    List<GSData> SaveStates;
    private ConsoleLog _log;

    public GameSparksCloudController() { }

    public ConsoleLog Log
    {
        get
        {
            // Created on first access and reused afterwards.
            if (_log == null)
            {
                _log = Logger.GetConsoleLog(ELogCategory.Cloud);
            }
            return _log;
        }
    }

    public void Initialize()
    {
    }

    /// <summary>
    /// Returns at once when a session exists and no override is given. Without an override it does
    /// a device login and, if Google Play Games is signed in, follows it with a Google Play connect
    /// request. With an override it sends only that request.
    /// </summary>
    static public void Authenticate(Action<bool> aCallback, AuthenticationRequest authOverride = null)
    {
        if (GS.Authenticated && authOverride == null)
        {
            aCallback(true);
            return;
        }
        // Captured by the handler below; it stays null on the override path, so there the
        // override's own response decides.
        GameSparks.Api.Responses.AuthenticationResponse deviceAuthenticationResponse = null;

        Action<GameSparks.Api.Responses.AuthenticationResponse> AuthenticationRequestResponse = delegate (GameSparks.Api.Responses.AuthenticationResponse authenticationResponse)
        {
            // A failed final response falls back to the captured device login, so a failed Google
            // Play connect still succeeds when the device login worked.
            if (authenticationResponse.HasErrors == true && deviceAuthenticationResponse != null)
                authenticationResponse = deviceAuthenticationResponse;
            if (authenticationResponse.HasErrors == false)
            {
                aCallback(true);
            }
            else
            {
                aCallback(false);
            }
        };

        if (authOverride != null)
            authOverride.Send(AuthenticationRequestResponse);
        else
            new DeviceAuthenticationRequest().Send(delegate (GameSparks.Api.Responses.AuthenticationResponse authenticationResponse)
            {
                deviceAuthenticationResponse = authenticationResponse;

                if (GooglePlayGames.PlayGamesPlatform.Instance.IsAuthenticated())
                {
                    // The same handler is passed as both callbacks, so it runs however the connect
                    // request ends.
                    new GooglePlayConnectRequest()
                        .SetAccessToken(GooglePlayGames.PlayGamesPlatform.Instance.GetAccessToken())
                        .SetDisplayName(GooglePlayGames.PlayGamesPlatform.Instance.GetUserDisplayName()).Send(AuthenticationRequestResponse, AuthenticationRequestResponse);
                }
                else
                {
                    AuthenticationRequestResponse(authenticationResponse);
                }
            }
            );
    }

    public void FetchSaveStates(Action<bool> aCallback)
    {
        Authenticate(delegate (bool success)
        {
            if (success)
            {
                new LogEventRequest()
                    .SetEventKey("FetchPlayerSaveStates")
                    .Send(delegate (GameSparks.Api.Responses.LogEventResponse response)
                    {
                        if (!response.HasErrors)
                        {
                            Log.Log("Recieved Player Data From GameSparks...", ELogLevel.Info);
                            SaveStates = response.ScriptData.GetGSDataList("PlayerSaveStates");
                        }
                        else
                        {
                            Log.Log("Error Loading Player Data...", ELogLevel.Error);
                        }
                        // On failure SaveStates keeps whatever list it held before.
                        aCallback(!response.HasErrors);
                    }
                    );
            }
            else
            {
                aCallback(false);
            }
        }
        );
    }

    public void IsCloudSave(Action<bool, bool> aCallback)
    {
        // The first flag is always true and no request is made; the second is true only once a
        // fetch has filled the cache.
        aCallback(true, SaveStates != null);
    }

    public void LoadFromCloud(int aSaveStateIndex, Action<bool, string> aCallback)
    {
        // Serves from the cache when possible. Example: with three cached states, index 3 triggers
        // a fetch, and if the list still has three the callback gets true and an empty string.
        if (SaveStates != null && aSaveStateIndex >= 0 && aSaveStateIndex < SaveStates.Count)
        {
            aCallback(true, SaveStates[aSaveStateIndex].GetString("JsonData"));
        }
        else
        {
            FetchSaveStates(
                delegate (bool success)
                {
                    // The fetch's success flag is ignored; a failed fetch that leaves an older
                    // list in place goes on to the range check.
                    if (SaveStates == null)
                    {
                        Log.Log("Failed to fetch save states", ELogLevel.Error);
                        aCallback(false, string.Empty);
                    }
                    else if (aSaveStateIndex < 0 || aSaveStateIndex >= SaveStates.Count)
                    {
                        Log.Log("No Save State Found for Index: " + aSaveStateIndex, ELogLevel.Error);
                        // A missing index counts as success with empty text, not as an error.
                        aCallback(true, string.Empty);
                    }
                    else
                    {
                        aCallback(true, SaveStates[aSaveStateIndex].GetString("JsonData"));
                    }
                }
            );
        }
    }

    /// <summary>
    /// LoadFromCloud may return the old text for this index from the cache until FetchSaveStates
    /// runs again.
    /// </summary>
    public void SaveToCloud(int aSaveStateIndex, string aStringToSave, Action<bool> aCallback)
    {
        Authenticate(delegate (bool success)
        {
            if (success)
            {
                new LogEventRequest()
                    .SetEventKey("UpdatePlayerSaveState")
                    .SetEventAttribute("Index", aSaveStateIndex)
                    .SetEventAttribute("JsonData", aStringToSave)
                    .Send(delegate (GameSparks.Api.Responses.LogEventResponse response)
                    {
                        if (!response.HasErrors)
                        {
                            Log.Log("Player Saved To GameSparks...", ELogLevel.Info);
                        }
                        else
                        {
                            Log.Log("Error Saving Player Data...", ELogLevel.Error);
                        }
                        aCallback(!response.HasErrors);
                    }
                );
            }
            else
            {
                aCallback(false);
            }
        }
        );
    }

    /// <summary>
    /// Like SaveToCloud, this leaves the cached list as it was.
    /// </summary>
    public void DeleteCloudSave(int aSaveStateIndex, Action<bool> aCallback)
    {
        Authenticate(delegate (bool success)
        {
            if (success)
            {
                new LogEventRequest()
                    .SetEventKey("DeletePlayerSaveState")
                 .SetEventAttribute("Index", aSaveStateIndex)
                .Send(delegate (GameSparks.Api.Responses.LogEventResponse response)
                {
                    if (!response.HasErrors)
                    {
                        Log.Log("Player GameSparks SaveState Deleted...", ELogLevel.Info);
                    }
                    else
                    {
                        Log.Log("Error Deleting Player Data...", ELogLevel.Error);
                    }
                    aCallback(!response.HasErrors);
                }
                 );
            }
            else
            {
                aCallback(false);
            }
        }
        );
    }
}
