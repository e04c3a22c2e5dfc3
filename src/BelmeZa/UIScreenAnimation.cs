/*
 * Plays legacy Animation clips set in the inspector as a screen's intro or outro, then waits until
 * the longest of them has had time to finish. Each entry names an Animation component, a clip and
 * a direction. PlayIntro and PlayOutro each walk their own list, start every valid clip and track
 * the largest clip length.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using BelmeZa.Logging;

namespace BelmeZa
{
	public class UIScreenAnimation : UnityBehaviour, IUIScreenAnimation
	{
		/// <summary>
		/// One configured clip: the Animation that owns it, the state name to play, and whether to
		/// run it forwards or backwards.
		/// </summary>
		[Serializable]
		public class UIScreenAnimationInfos
		{
			public Animation 			m_Animation;
			public string 				m_AnimationName;
			public AnimationMode		m_AnimationMode;
		}
		public enum AnimationMode
		{
			Forward,
			Reverse,
		}
		
		public List<UIScreenAnimationInfos> m_AnimationsIn;
		public List<UIScreenAnimationInfos> m_AnimationsOut;
		
		public IEnumerator PlayIntro()
		{
			// A null list ends the coroutine at once with no wait, while an empty list still
			// yields a single zero-second wait.
			if (m_AnimationsIn != null)
			{
				float maxTime = 0f;
				foreach (UIScreenAnimationInfos animInfos in m_AnimationsIn)
				{
					// Entries lacking a component, a name or a matching state are skipped silently
					// and do not count toward the wait.
					if (animInfos.m_Animation != null && !string.IsNullOrEmpty(animInfos.m_AnimationName))
					{
						AnimationState animState = animInfos.m_Animation[animInfos.m_AnimationName];
						if (animState != null)
						{
							// Reverse starts at the clip's end with speed -1, so it plays back to
							// 0. Because speed is always 1 or -1, the clip length equals its
							// duration in scaled time. Example: clips of 0.5 s and 1.2 s give a
							// wait of 1.2 s.
							animState.speed = animInfos.m_AnimationMode == AnimationMode.Forward ? 1f : -1f;
							animState.time = animInfos.m_AnimationMode == AnimationMode.Forward ? 0f : animState.length;
							animInfos.m_Animation.Play(animInfos.m_AnimationName);
							
							// Store max time
							if (maxTime < animState.length)
								maxTime = animState.length;
						}
					}
				}

				// Wait for anim finished
				yield return new WaitForSeconds(maxTime);
			}
		}
		
		public IEnumerator PlayOutro()
		{
			// Same steps as PlayIntro, driven by the outro list.
			if (m_AnimationsOut != null)
			{
				float maxTime = 0f;
				foreach (UIScreenAnimationInfos animInfos in m_AnimationsOut)
				{
					if (animInfos.m_Animation != null && !string.IsNullOrEmpty(animInfos.m_AnimationName))
					{
						AnimationState animState = animInfos.m_Animation[animInfos.m_AnimationName];
						if (animState != null)
						{
							animState.speed = animInfos.m_AnimationMode == AnimationMode.Forward ? 1f : -1f;
							animState.time = animInfos.m_AnimationMode == AnimationMode.Forward ? 0f : animState.length;
							animInfos.m_Animation.Play(animInfos.m_AnimationName);

							// Store max time
							if (maxTime < animState.length)
								maxTime = animState.length;
						}
					}
				}
				
				// Wait for anim finished
				yield return new WaitForSeconds(maxTime);
			}
		}
	}
}
