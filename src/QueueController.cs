/*
 * Holds visitors in an ordered line of spots, with index 0 at the front. Start sizes the taken
 * flags and starts a per-frame coroutine that moves visitors forward into empty spots and
 * refreshes those flags. AddVisitor fills the frontmost free spot, RemoveVisitor frees a visitor's
 * spot, and CancelAllVisitors empties the line; only the first two raise the spot events.
 */
using System;
using System.Collections;
using UnityEngine;

public class QueueController : MonoBehaviour
{
    public QueueSpot[] QueueSpotArray;
    /// <summary>
    /// Mirrors which spots hold a visitor. Only the coroutine rebuilds it, so it can be a frame
    /// behind AddVisitor or RemoveVisitor, and it stays null until Start runs.
    /// </summary>
    public bool[] QueueSpotTaken;

    public event Action<int> SpotTaken;
    public event Action<int> SpotReleased;

    public bool HasVisitor
    {
        get
        {
            for (int i = 0, len = QueueSpotArray.Length; i < len; i++)
            {
                if(QueueSpotArray[i].Visitor != null)
                    return true;
            }

            return false;
        }
    }

    private void Start()
    {
        QueueSpotTaken = new bool[QueueSpotArray.Length];
        StartCoroutine(MoveVisitorsToFrontCoroutine());
    }

    private void OnDestroy()
    {
        StopAllCoroutines();
    }

    private IEnumerator MoveVisitorsToFrontCoroutine()
    {
        while (true)
        {
            // One front-to-back pass moves the whole line up one spot per frame: with spots
            // [empty, A, B], A moves to 0, which empties spot 1, so B moves to 1 in the same pass.
            // These moves raise no spot events.
            for (int i = 0, len = QueueSpotArray.Length; i < len - 1; i++)
            {
                if (QueueSpotArray[i].Visitor == null && QueueSpotArray[i + 1].Visitor != null)
                {
                    QueueSpotArray[i].Visitor = QueueSpotArray[i + 1].Visitor;
                    QueueSpotArray[i + 1].Visitor = null;
                    QueueSpotArray[i].Visitor.GetInQueue(QueueSpotArray[i].transform);
                }
            }

            for (var i = 0; i < QueueSpotTaken.Length; i++)
            {
                QueueSpotTaken[i] = QueueSpotArray[i].Visitor != null;
            }

            yield return null;
        }
    }

    /// <summary>
    /// Returns false without touching the visitor when every spot is occupied.
    /// </summary>
    public bool AddVisitor(Visitor visitor)
    {
        for (int i = QueueSpotArray.Length, j = 0; j < i; j++)
        {
            if (QueueSpotArray[j].Visitor == null)
            {
                QueueSpotArray[j].Visitor = visitor;
                visitor.GetInQueue(QueueSpotArray[j].transform);
                RaiseSpotTaken(j);
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// The loop does not stop at the first match, so a visitor held in several spots is freed from
    /// each, with one SpotReleased per spot.
    /// </summary>
    public void RemoveVisitor(Visitor visitor)
    {
        for (int i = QueueSpotArray.Length, j = 0; j < i; j++)
        {
            if(QueueSpotArray[j].Visitor == visitor)
            {
                QueueSpotArray[j].Visitor = null;
                visitor.RemovedFromQueue();
                RaiseSpotReleased(j);
            }
        }
    }

    private void RaiseSpotTaken(int aSpotIndex)
    {
        SpotTaken?.Invoke(aSpotIndex);
    }

    private void RaiseSpotReleased(int aSpotIndex)
    {
        SpotReleased?.Invoke(aSpotIndex);
    }

    /// <summary>
    /// Unlike RemoveVisitor, this calls CancelVisit instead of RemovedFromQueue and raises no
    /// SpotReleased.
    /// </summary>
    public void CancelAllVisitors()
    {
        for (int i = QueueSpotArray.Length, j = 0; j < i; j++)
        {
            if(QueueSpotArray[j].Visitor == null)
                continue;

            Visitor visitor = QueueSpotArray[j].Visitor;
            QueueSpotArray[j].Visitor = null;
            visitor.CancelVisit();
        }
    }
}
