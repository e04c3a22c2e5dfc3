/// <summary>
/// Per-attendant component notified on entering and leaving the convention and on fever mode.
/// aController is optional, so implementations must handle it being null.
/// </summary>
public interface IAttendantComponent
{ 
    /// <summary>
    /// Called when the attendant gets discovered.
    /// </summary>
    /// <param name="aConfiguration"><see cref="AttendeesConfiguration"/> from which to get the values.</param>
    /// <param name="aController"><see cref="AttendantController"/> which is the entry point to all Attendant-related logic.</param>
    void OnEnterConvention(com.garrarel.conman.convention.attendee.configuration.AttendeesConfiguration aConfiguration, AttendantController aController = null);

    /// <summary>
    /// Called when the attendant completes participating to a convention.
    /// </summary>
    void OnLeaveConvention();

    /// <summary>
    /// Called when the attendant receives the notification for starting the fever mode.
    /// </summary>
    void OnFeaverModeStarted();

    /// <summary>
    /// Called when the attendant receives the notification for ending the fever mode.
    /// </summary>
    void OnFeaverModeEnded();
}
