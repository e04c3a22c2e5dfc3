/// <summary>
/// The answer a popup closes with, and the popup that gave it. It compares equal to its
/// EPopupResponse, so callbacks can test "aResponse == EPopupResponse.Accept".
/// </summary>
public class PopupResponse
{
	public EPopupResponse UserResponse;

	public BasePopupController PopupController;

	public PopupResponse()
	{
	}

	public PopupResponse(EPopupResponse aUserResponse, BasePopupController aPopupController)
	{
		UserResponse = aUserResponse;
		PopupController = aPopupController;
	}

	public static bool operator ==(PopupResponse aResponse, EPopupResponse aUserResponse)
	{
		return !ReferenceEquals(aResponse, null) && aResponse.UserResponse == aUserResponse;
	}

	public static bool operator !=(PopupResponse aResponse, EPopupResponse aUserResponse)
	{
		return !(aResponse == aUserResponse);
	}

	public static bool operator ==(EPopupResponse aUserResponse, PopupResponse aResponse)
	{
		return aResponse == aUserResponse;
	}

	public static bool operator !=(EPopupResponse aUserResponse, PopupResponse aResponse)
	{
		return !(aResponse == aUserResponse);
	}

	public override string ToString()
	{
		return UserResponse.ToString();
	}
}
