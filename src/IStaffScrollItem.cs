/// <summary>
/// An entry of the staff scroll list of the human resources screen (a hired staff member).
/// </summary>
public interface IStaffScrollItem
{
}
