using System.Collections;
using BelmeZa;
using com.garrarel.conman.character.type;
using UnityEngine;

/// <summary>
/// Builds a character's clip from the shared crowd library, with the skeleton and skin its
/// template names (as the convention's characters do), on a child "Animation" object.
/// IsComplete turns true once the clip is created, or once creating it failed; RuntimeMovieClip
/// then stays null.
/// </summary>
public abstract class AbstractCharacterMovieClipCreator : MonoBehaviour
{
	private const string AnimationObjectName = "Animation";
	private const string DefaultSkinName = "default";

	public bool IsComplete { get; private set; }

	public RuntimeMovieClip RuntimeMovieClip { get; private set; }

	protected void CreateFor(AbstractCharacter aCharacter)
	{
		IsComplete = false;

		// A second Create replaces the clip made by the first.
		if (RuntimeMovieClip != null)
		{
			Destroy(RuntimeMovieClip.gameObject);
			RuntimeMovieClip = null;
		}

		StartCoroutine(CreateCoroutine(aCharacter));
	}

	private IEnumerator CreateCoroutine(AbstractCharacter aCharacter)
	{
		RData libraryResource = aCharacter == null ? null : MonoSingleton<ResourceModule>.Instance.Crowd.GetMovieClipResource();

		if (libraryResource != null && !libraryResource.IsLoaded)
		{
			yield return libraryResource.Load();
		}

		MovieClipAsset asset = libraryResource == null ? null : libraryResource.target as MovieClipAsset;
		byte skeletonDataId;

		if (asset == null || asset.library == null
		    || string.IsNullOrEmpty(aCharacter.skeletonName)
		    || !asset.library.skeletons.lookup.TryGetValue(aCharacter.skeletonName, out skeletonDataId))
		{
			Debug.LogWarning(string.Format("{0}: no clip for character {1}", GetType().Name, aCharacter));
			IsComplete = true;
			yield break;
		}

		byte skinDataId;
		// An unknown skin name falls back to the default skin, then to the first one.
		var skinLookup = asset.library.skeletons.armatures[skeletonDataId].skinLookup;
		if (!skinLookup.TryGetValue(string.IsNullOrEmpty(aCharacter.skinName) ? DefaultSkinName : aCharacter.skinName, out skinDataId))
		{
			skinLookup.TryGetValue(DefaultSkinName, out skinDataId);
		}

		var clipObject = new GameObject(AnimationObjectName);
		clipObject.transform.SetParent(transform, false);
		clipObject.layer = gameObject.layer;

		RuntimeMovieClip clip = clipObject.AddComponent<RuntimeMovieClip>();
		clip.Init(asset.library, skeletonDataId, skinDataId, byte.MaxValue, 0, death: false, lookingRight: true, looping: false);
		clip.updateWhenOffscreen = false;
		RuntimeMovieClip = clip;

		clip.WaitForCreation(aCreated => { IsComplete = true; });
	}
}
