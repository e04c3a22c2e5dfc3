/*
 * Generic game event base that resolves its specialization template by id through TemplateManager
 * and stores it both as the typed Specialization and in the base's mSpecialization; a null or
 * empty id leaves both untouched.
 */
using com.garrarel.conman.gameevent.specialization;
using com.garrarel.conman.gameevent.type;
using BelmeZa;

public abstract class AbstractGameEvent<T> : AbstractGameEvent where T : GameEventSpecialization
{
	public T Specialization;

	protected AbstractGameEvent()
	{
	}

	protected override void GetSpecialization(string aSpecializationTemplatetId)
	{
		if (string.IsNullOrEmpty(aSpecializationTemplatetId))
		{
			return;
		}

		Specialization = TemplateManager.Instance.GetTemplate<T>(aSpecializationTemplatetId);
		mSpecialization = Specialization;
	}
}
