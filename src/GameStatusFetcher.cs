/*
 * Requests the server status document, stores it on the ApplicationManager and classifies the
 * outcome into GameStatus. FetchGameStatus starts a coroutine that downloads the document. On
 * success the coroutine parses the JSON and its keywords. On a download error it asks
 * NetworkChecker whether the network is reachable. Either path ends by raising GameStatusReceived
 * once, after GameStatus has been set.
 */
using System;
using System.Collections;
using System.Runtime.CompilerServices;
using BelmeZa;
using Snowstorm.Serialization.Json;
using UnityEngine;

public class GameStatusFetcher : MonoBehaviour
{
    public enum EGameStatus : byte
    {
        Unknown,
        Playable,
        NotConnectedToNetwork,
        Invalid
    }

    /// <summary>
    /// Host h, resource whereto, name n, version 1.2 and ticks 5 give
    /// h/whereto/n?build=1.2&amp;t=5, and the tick count makes each request URL differ.
    /// </summary>
    private const string WhereToGoUrl = "{0}/{1}/{2}?build={3}&t={4}";
    public string WhereToGoResourceName = "whereto";

    public ServerMap ServerMap;

    private Action<GameStatusFetcher> mGameStatusReceived;

    public event Action<GameStatusFetcher> GameStatusReceived
    {
        [MethodImpl(MethodImplOptions.Synchronized)]
        add { mGameStatusReceived += value; }
        [MethodImpl(MethodImplOptions.Synchronized)]
        remove { mGameStatusReceived -= value; }
    }

    public EGameStatus GameStatus { get; private set; }

    protected void OnDestroy()
    {
        // Clears all subscribers, so a ping answer that arrives after destruction notifies no one.
        mGameStatusReceived = null;
    }

    public void FetchGameStatus()
    {
        StartCoroutine(FetchGameStatusCoroutine());
    }

    private IEnumerator FetchGameStatusCoroutine()
    {
        var url = string.Format(WhereToGoUrl,
            ServerMap.ActiveServer.m_Where2GoURL,
            WhereToGoResourceName,
            ServerMap.ActiveServer.m_Where2GoName,
            MonoSingleton<ApplicationManager>.Instance.AppVersion,
            DateTime.Now.Ticks);
        var www = new WWW(url);

        yield return www;


        if (string.IsNullOrEmpty(www.error))
        {
            try
            {
                MonoSingleton<ApplicationManager>.Instance.GameStatusData =
                    Json.FromJson<GameStatusData>(www.text);
                Debug.Log("Fetching from " + MonoSingleton<ApplicationManager>.Instance.GameStatusData.ContentHostUrl);


                MonoSingleton<ApplicationManager>.Instance.GameStatusData.ParseKeywords();

                GameStatus = EGameStatus.Playable;
            }
            catch (Exception)
            {
                // A JSON or keyword parse failure, including a duplicate keyword, marks the status
                // Invalid, and subscribers are still notified.
                GameStatus = EGameStatus.Invalid;
            }

            RaiseStatusReceived();
        }
        else
        {
            if (Application.isEditor)
                Debug.Log("Failed to connect to where2go server, error: " + www.error);
            PingNetwork();
        }
    }

    private void RaiseStatusReceived()
    {
        if (mGameStatusReceived != null)
        {
            mGameStatusReceived(this);
        }
    }

    private void PingNetwork()
    {
        MonoSingleton<NetworkChecker>.Instance.Ping(OnPingAnswer);
    }

    private void OnPingAnswer(bool aIsNetworkAvailable)
    {
        // A reachable network means the status request itself failed, so the status is Invalid
        // rather than NotConnectedToNetwork.
        GameStatus = aIsNetworkAvailable ? EGameStatus.Invalid : EGameStatus.NotConnectedToNetwork;
        RaiseStatusReceived();
    }
}
