/*
 * Plays a single Animator state by name for a screen's intro or outro, then waits for the length
 * of the clip that has the same name. The wait is timed on the clock the Animator itself uses,
 * chosen from its update mode.
 */
using UnityEngine;
using System.Collections;
using System.Xml.Serialization;
using System.Collections.Generic;

namespace BelmeZa
{
	public class UIScreenAnimator : UnityBehaviour, IUIScreenAnimation
	{
		public string 	m_AnimationsIn;
		public string 	m_AnimationsOut;
		public Animator m_Animator;

		/// <summary>
		/// Looks up a clip length by exact name among the controller's clips and returns 0 when no
		/// clip matches, which ends the wait at once. A controller must be assigned.
		/// </summary>
		float GetCurrentClipDuration(string a_AnimName)
		{
			if(m_Animator.runtimeAnimatorController.animationClips == null)
				return 0.0f;
			
			foreach (AnimationClip vClip in  m_Animator.runtimeAnimatorController.animationClips)
			{
				if(vClip.name == a_AnimName)
					return vClip.length;
			}
			
			return 0.0f;
		}

		public IEnumerator PlayIntro()
		{
			if (m_Animator != null && !string.IsNullOrEmpty(m_AnimationsIn)) {

				m_Animator.Play(m_AnimationsIn);
				
				yield return StartCoroutine(AnimationEndCheck(m_AnimationsIn));
			}
		}

		public IEnumerator PlayOutro()
		{
			if (m_Animator != null && !string.IsNullOrEmpty(m_AnimationsOut)) {
				m_Animator.Play(m_AnimationsOut);
				
				yield return StartCoroutine(AnimationEndCheck(m_AnimationsOut));
			}
		}

		IEnumerator AnimationEndCheck(string aAnim)
		{

	        // Normal mode advances with scaled time, which is the same clock WaitForSeconds uses.
	        if (m_Animator.updateMode == AnimatorUpdateMode.Normal) {
	            yield return new WaitForSeconds(GetCurrentClipDuration(aAnim));
	        } else {

	            float timer = GetCurrentClipDuration(aAnim);

	            if (m_Animator.updateMode == AnimatorUpdateMode.AnimatePhysics) {
	                // Physics mode advances once per fixed update. Example: a 1 s clip with
	                // fixedDeltaTime 0.02 takes 50 fixed steps.
	                while(timer > 0) {
	                    yield return new WaitForFixedUpdate();
	                    timer -= Time.fixedDeltaTime;
	                }
	            } else {
	            
	                // Something else.
	                // AnimatorUpdateMode.UnscaledTime
			
	                float endTime = Time.realtimeSinceStartup + timer;
	                // Comparing against real time keeps the wait correct when timeScale is zero or
	                // has been changed.
	                while (Time.realtimeSinceStartup < endTime)
	                    yield return null;
	            }
	        }
		}
	}
}
