/*
 * Requires the booth's type to equal BoothType, which by default casts the template's specificId
 * to EBoothType.
 */
using BelmeZa;

public class BoothTypeBuffer : BoothBuffer
{
	protected virtual EBoothType BoothType => (EBoothType)Template.specificId;

	protected override bool ValidateBooth(BoothController aBooth)
	{
		return base.ValidateBooth(aBooth) &&
		       (aBooth.BoothType == BoothType);
	}
}
