/*
 * Picks random destinations: a random point of interest from the list given to
 * SetPointsOfInterest, plus a random offset on the XZ plane.
 */
using UnityEngine;

public class PointsOfInterestHandler : MonoBehaviour
{
    public bool IsDebug;
    private Transform[] mPointOfInterestList;

    public float RandomCircleDiameter = 2;
    public void SetPointsOfInterest(Transform[] aPointsOfInterestList)
    {
        mPointOfInterestList = aPointsOfInterestList;
    }

    public Vector3 GetRandomPosition()
    {
        Transform t = GetRandomPointOfInterest();
        // insideUnitCircle has radius 1, so the offset reaches up to RandomCircleDiameter units
        // from the point.
        var a = Random.insideUnitCircle * RandomCircleDiameter;
        var resultVector = new Vector3(a.x, 0, a.y) + t.position;
        return resultVector;
    }

    public Transform GetRandomPointOfInterest()
    {
        int i = Random.Range(0, mPointOfInterestList.Length);
        return mPointOfInterestList[i];
    }
}
