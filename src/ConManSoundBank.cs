using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A sound bank prefab's component: the clips it holds, found by name, and the volume of its
/// category that the audio manager gives it.
/// </summary>
public class ConManSoundBank : MonoBehaviour
{
	public List<AudioClip> m_Clips = new List<AudioClip>();

	public float Volume { get; set; } = 1f;

	public AudioClip GetClip(string aSoundName)
	{
		return m_Clips.Find(aClip => aClip != null && aClip.name == aSoundName);
	}
}
