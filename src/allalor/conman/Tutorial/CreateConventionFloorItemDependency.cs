/*
 * Waits until the player places a booth of template TargetBoothTemplateID and releases it in a
 * free spot. Two handlers on the editor's ConventionFloorItemCreated event record the match and
 * hide the exposed object, and Verify checks the editor's selection and touch state.
 */
using BelmeZa;
using UnityEngine;
using allalor.conman.input;

namespace Allalor.ConMan.Tutorial
{
	public class CreateConventionFloorItemDependency : TutorialDependency
	{
		#region Members
		public int TargetBoothTemplateID;

		public ETutorialPointerOrientation PointerOrientation = ETutorialPointerOrientation.South;
		public Vector2 PointerOffset = Vector2.zero;

		private bool BoothIsCreated = false;
		#endregion // Members

		#region TutorialDependency
		protected override void Initialize()
		{
			// Reset so the flag from an earlier run of this dependency does not carry over.
			BoothIsCreated = false;

			if ((bool)MonoSingleton<ConventionEditorModule>.Instance)
			{
				MonoSingleton<ConventionEditorModule>.Instance.ConventionFloorItemCreated += ConventionFloorItemCreated;
				MonoSingleton<ConventionEditorModule>.Instance.ConventionFloorItemCreated += OnStopDraggingInventoryItem;
			}
			else
			{
				// Without an editor module there is nothing to wait for, so the step passes at
				// once.
				mIsSatisfied = true;
			}
		}

		public override bool Verify()
		{
			// Passes when the matching booth was created, is still the editor's selected object,
			// overlaps nothing and no finger is on the screen, so the step ends only after the
			// player lets go of it in a valid spot.
			return mIsSatisfied || (BoothIsCreated && MonoSingleton<ConventionEditorModule>.Instance.SelectedObject && MonoSingleton<ConventionEditorModule>.Instance.SelectedObject.IsCollidingWithOtherObject == false && MonoSingleton<InputManager>.Instance.IsTouchingScreen() == false);
		}

		public override void Cease()
		{
			if ((bool)MonoSingleton<ConventionEditorModule>.Instance)
			{
				MonoSingleton<ConventionEditorModule>.Instance.ConventionFloorItemCreated -= OnStopDraggingInventoryItem;
				MonoSingleton<ConventionEditorModule>.Instance.ConventionFloorItemCreated -= ConventionFloorItemCreated;
			}
		}
		#endregion // TutorialDependency

		#region Methods
		/// <summary>
		/// Runs on the created event despite its name; other template IDs leave the flag unchanged.
		/// </summary>
		private void OnStopDraggingInventoryItem(int createdBoothTemplateID)
		{
			if (TargetBoothTemplateID == createdBoothTemplateID)
			{
				BoothIsCreated = true;
			}
		}

		private void ConventionFloorItemCreated(int floorObject)
		{
			MonoSingleton<ConventionEditorModule>.Instance.ConventionFloorItemCreated -= ConventionFloorItemCreated;
			MonoSingleton<TutorialModule>.Instance.ConcealObject();
		}
		#endregion // Methods
	}
}
