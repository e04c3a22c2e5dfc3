/// <summary>
/// Quarter turns of a floor object (ConventionFloorObject.Rotation), clockwise from 0. Rotations 1
/// and 2 put the booth's side to the right, which is why both VIPs and Wray face left then.
/// </summary>
public enum EBoothRotation : byte
{
    West,
    North,
    East,
    South
}
