/// <summary>
/// A view whose controller has no model: the model calls are answered here and closed to
/// subclasses.
/// </summary>
public abstract class ModelLessView<T> : BaseView<T> where T : BaseController
{
	public sealed override void OnModelInitialized(BaseModel aModel)
	{
	}

	public sealed override void OnModelReady(BaseModel aModel)
	{
	}

	public sealed override void OnModelUpdated(BaseModel aModel)
	{
	}
}
