using BelmeZa;

/// <summary>
/// Plain data that pairs a staff controller with the face icon resource its button should show.
/// </summary>
public class TaskAssigmentMenuButtonData
{
	// FIELDS //

	#region Data
	public AbstractStaffController StaffData;	// Staff data of the staff this button should represent
	public RData FaceIconRData;					// Face icon of the staff this button should represent
	#endregion

	// METHODS //
	
	#region Constructors
	/// <summary>
	/// Constructor of the staff button data.
	/// </summary>
	/// <param name="aData">Staff to show</param>
	public TaskAssigmentMenuButtonData( AbstractStaffController aData, RData aFaceIConRData )
	{
		// Store all staff data
		StaffData = aData;
		FaceIconRData = aFaceIConRData;
	}
	#endregion
}
