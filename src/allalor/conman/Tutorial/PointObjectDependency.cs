using BelmeZa;
using System.Collections;
using UnityEngine;

namespace Allalor.ConMan.Tutorial
{
	/// <summary>
	/// Shows the pointer on a registered pointable and completes once it is shown; the pointer
	/// stays until hidden elsewhere.
	/// </summary>
	public class PointObjectDependency : TutorialDependency
	{
		#region Members
		public string Identifier;
		/// <summary>
		/// The percentage that the tutorial pointer with be offset. This is a percentage that is based upon the
		/// size of the button. If the target button is 100px wide, offset X by 0.2f would move the tutorial pointer 20px
		/// to the left or right
		/// </summary>
		public Vector2 PointerOffsetPercentage = Vector2.zero;
		/// <summary>
		/// The amount that the tutorial pointer will be scaled up in size
		/// </summary>
		public float PointerSizePercentage = 1.0f;
        #endregion // Members

        #region TutorialDependency
        protected override void Initialize()
		{
			base.Initialize();

			// Runs on ApplicationManager and is not tracked, so it keeps polling even after Cease.
			MonoSingleton<ApplicationManager>.Instance.StartCoroutine(FindPointableObject());
		}

		public override void Cease()
		{
		}
		#endregion // TutorialDependency

		#region Methods
		private IEnumerator FindPointableObject()
		{
			TutorialPointable pointableTarget = null;

			while (pointableTarget == null)
			{
				pointableTarget = TutorialPointerUtil.Get(Identifier);

				if (pointableTarget == null)
				{
					yield return null;
				}
			}

			GameObject targetGameObject = pointableTarget.gameObject;

			// UI targets use rect placement; other objects use GameObject placement.
			RectTransform rectTransform = targetGameObject.GetComponent<RectTransform>();

			if (rectTransform != null)
			{
				MonoSingleton<TutorialModule>.Instance.TutorialScreen.MoveTutorialPointer(rectTransform, PointerOffsetPercentage);
				MonoSingleton<TutorialModule>.Instance.TutorialScreen.ShowTutorialPointer(rectTransform, pointableTarget.Orientation, PointerOffsetPercentage, PointerSizePercentage);
			}
			else
			{
				MonoSingleton<TutorialModule>.Instance.TutorialScreen.MoveTutorialPointer(targetGameObject, PointerOffsetPercentage);
				MonoSingleton<TutorialModule>.Instance.TutorialScreen.ShowTutorialPointer(targetGameObject, pointableTarget.Orientation, PointerOffsetPercentage, PointerSizePercentage);
			}

			mIsSatisfied = true;
		}
		#endregion // Methods
	}
}
