/*
 * Declares an empty ScriptableObject base for label assets and an attribute carrying a job name,
 * job description and soft cost.
 */
using UnityEngine;

public abstract class AbstractLabel : ScriptableObject { }

public class StaffAttribute : System.Attribute {
    public readonly string JobName;
    public readonly string JobDescription;
    public readonly int SoftCost;

    public StaffAttribute(string aJobName, string aJobDescription, int aSoftCost) {
        JobName = aJobName;
        JobDescription = aJobDescription;
        SoftCost = aSoftCost;
    }
}
