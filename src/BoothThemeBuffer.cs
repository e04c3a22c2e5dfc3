/*
 * Requires the Generic booth type, and also a booth theme whose byte value equals the template's
 * specificId.
 */
using BelmeZa;

public class BoothThemeBuffer : BoothTypeBuffer
{
	protected override EBoothType BoothType => EBoothType.Generic;

	protected override bool ValidateBooth(BoothController aBooth)
	{
		return base.ValidateBooth(aBooth) &&
		       ((byte)aBooth.BoothTheme == (byte)Template.specificId);
	}
}
