using System;
using UnityEngine;

/// <summary>
/// Data side of a screen. The controller adds it to the screen's game object (AddModel), calls
/// Initialize, then FetchRequiredData; once the data is there the model raises ModelReady, and
/// ModelUpdated each time it changes. The controller passes both on to its view.
/// </summary>
public abstract class BaseModel : MonoBehaviour
{
	#region Events

	public event Action ModelReady;

	public event Action ModelUpdated;

	#endregion

	/// <summary>
	/// Set once the required data has been fetched.
	/// </summary>
	public bool IsReady { get; protected set; }

	protected abstract void Destroy();

	public virtual void Initialize()
	{
	}

	/// <summary>
	/// Models that need data override this and call OnRequiredDataFetched once they have it.
	/// </summary>
	public virtual void FetchRequiredData()
	{
		OnRequiredDataFetched();
	}

	protected virtual void OnRequiredDataFetched()
	{
		IsReady = true;
		RaiseModelReady();
	}

	protected void RaiseModelReady()
	{
		if (ModelReady != null)
		{
			ModelReady();
		}
	}

	protected void RaiseModelUpdated()
	{
		if (ModelUpdated != null)
		{
			ModelUpdated();
		}
	}

	protected void OnDestroy()
	{
		ModelReady = null;
		ModelUpdated = null;
		Destroy();
	}
}
