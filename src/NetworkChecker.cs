using System;
using System.Collections;
using BelmeZa;
using UnityEngine;

/// <summary>
/// Answers whether the network can be reached, by requesting PingUrl. The address is a setting
/// (set on the manager prefab), never a fixed one.
/// </summary>
public class NetworkChecker : MonoSingleton<NetworkChecker>
{
    public string PingUrl;

    /// <summary>
    /// A request with no answer within this many seconds counts as no network.
    /// </summary>
    public float TimeoutSeconds = 5f;

    /// <summary>
    /// Calls back exactly once: true when PingUrl answered without error. With no PingUrl set
    /// there is nothing to reach, so the answer is false.
    /// </summary>
    public void Ping(Action<bool> aCallback)
    {
        StartCoroutine(PingCoroutine(aCallback));
    }

    private IEnumerator PingCoroutine(Action<bool> aCallback)
    {
        var isReachable = false;
        if (!string.IsNullOrEmpty(PingUrl))
        {
            var www = new WWW(PingUrl);
            var startTime = Time.realtimeSinceStartup;
            while (!www.isDone && Time.realtimeSinceStartup - startTime < TimeoutSeconds)
            {
                yield return null;
            }
            isReachable = www.isDone && string.IsNullOrEmpty(www.error);
        }
        aCallback(isReachable);
    }
}
