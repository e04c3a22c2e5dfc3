/*
 * Holds one buff's type, value, interval and localized name id for display. The constructor fills
 * the fields, but they stay public and writable.
 */
using BelmeZa;
using allalor.localization.driver.messaging;

public class BuffDescription
{
	public EDecorationBuff Type;

	public float Value;

	public float Interval;

	public LocalizationId NameLocalizationId;

	public BuffDescription(EDecorationBuff aType, float aValue, float aInterval, LocalizationId aNameLocalizationId)
	{
		Type = aType;
		Value = aValue;
		Interval = aInterval;
		NameLocalizationId = aNameLocalizationId;
	}
}
