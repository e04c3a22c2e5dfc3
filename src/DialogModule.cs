/*
 * Runs dialogs on the dialog screen and keeps the dialog and character templates that those
 * dialogs draw from. OnTemplateFilesUpdated fills the dialog list and the character map.
 * LoadDialogScreen shows the screen, and its callback stores the DialogController, subscribes to
 * its step and end events, and raises DialogControllerReady. StartDialog needs both of these to
 * have happened first. It checks the request, ends any running dialog, sorts the steps, pauses and
 * blocks the convention, and shows the dialog. EndCurrentDialog reverses this, whether it is
 * called directly or when the controller reports the end.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using Allalor.ConMan.Tutorial;
using AllalorTools;
using JetBrains.Annotations;


public class DialogModule : AbstractModule<DialogModule>
{
	public delegate void DialogStepChangedDelegate(int aStepIndex);

	private readonly Dictionary<int, com.garrarel.conman.character.type.AbstractCharacter> mCharactersMap = new Dictionary<int, com.garrarel.conman.character.type.AbstractCharacter>();

	private List<com.garrarel.conman.dialog.type.Dialog> mAvailableDialogs;

	private DialogController mDialogController;

	private com.garrarel.conman.dialog.type.Dialog mActiveDialog;

	private Action mDialogControllerReady;

	private DialogModule.DialogStepChangedDelegate mDialogStepChanged;

	private Action mDialogEnded;

	/// <summary>
	/// Zero means no dialog is running, so a dialog whose referenceId is 0 can never be started:
	/// StartDialog(0) with nothing active matches the current id of 0 and returns false.
	/// </summary>
	public bool IsDialogActive => ActiveDialogReferenceIdentifier != 0;

	[UsedImplicitly]
	public int ActiveDialogReferenceIdentifier { get; private set; }

	public event Action DialogControllerReady
	{
		add
		{
			// The add and remove accessors of all three events use a compare-exchange loop. If
			// another thread changed the field between the read and the exchange, the loop retries
			// with the newer value, so no subscriber is lost.
			Action action = this.mDialogControllerReady;
			Action action2;
			do
			{
				action2 = action;
				Action value2 = (Action)Delegate.Combine(action2, value);
				action = Interlocked.CompareExchange(ref this.mDialogControllerReady, value2, action2);
			}
			while (action != action2);
		}
		remove
		{
			Action action = this.mDialogControllerReady;
			Action action2;
			do
			{
				action2 = action;
				Action value2 = (Action)Delegate.Remove(action2, value);
				action = Interlocked.CompareExchange(ref this.mDialogControllerReady, value2, action2);
			}
			while (action != action2);
		}
	}

	public event DialogStepChangedDelegate DialogStepChanged
	{
		add
		{
			DialogStepChangedDelegate dialogStepChangedDelegate = this.mDialogStepChanged;
			DialogStepChangedDelegate dialogStepChangedDelegate2;
			do
			{
				dialogStepChangedDelegate2 = dialogStepChangedDelegate;
				DialogStepChangedDelegate value2 = (DialogStepChangedDelegate)Delegate.Combine(dialogStepChangedDelegate2, value);
				dialogStepChangedDelegate = Interlocked.CompareExchange(ref this.mDialogStepChanged, value2, dialogStepChangedDelegate2);
			}
			while (dialogStepChangedDelegate != dialogStepChangedDelegate2);
		}
		remove
		{
			DialogStepChangedDelegate dialogStepChangedDelegate = this.mDialogStepChanged;
			DialogStepChangedDelegate dialogStepChangedDelegate2;
			do
			{
				dialogStepChangedDelegate2 = dialogStepChangedDelegate;
				DialogStepChangedDelegate value2 = (DialogStepChangedDelegate)Delegate.Remove(dialogStepChangedDelegate2, value);
				dialogStepChangedDelegate = Interlocked.CompareExchange(ref this.mDialogStepChanged, value2, dialogStepChangedDelegate2);
			}
			while (dialogStepChangedDelegate != dialogStepChangedDelegate2);
		}
	}

	public event Action DialogEnded
	{
		add
		{
			Action action = this.mDialogEnded;
			Action action2;
			do
			{
				action2 = action;
				Action value2 = (Action)Delegate.Combine(action2, value);
				action = Interlocked.CompareExchange(ref this.mDialogEnded, value2, action2);
			}
			while (action != action2);
		}
		remove
		{
			Action action = this.mDialogEnded;
			Action action2;
			do
			{
				action2 = action;
				Action value2 = (Action)Delegate.Remove(action2, value);
				action = Interlocked.CompareExchange(ref this.mDialogEnded, value2, action2);
			}
			while (action != action2);
		}
	}

	protected override void Destroy()
	{
		// Drops every subscriber to the module's own events, then detaches from the controller,
		// but only if a dialog screen was ever loaded.
		mDialogControllerReady = null;
		mDialogStepChanged = null;
		mDialogEnded = null;
		if (mDialogController == null)
		{
			return;
		}
		mDialogController.DialogStepChanged -= new DialogStepChangedDelegate(OnDialogStepChanged);
		mDialogController.DialogEndReached -= OnDialogEndReached;
	}

	protected override void OnModuleReady()
	{
	}

	protected override void OnTemplateFilesUpdated()
	{
		// Replaces the whole dialog list with the current templates instead of merging into it.
		mAvailableDialogs = BelmeZa.MonoSingleton<TemplateManager>.Instance.GetTemplateList<com.garrarel.conman.dialog.type.Dialog>();
		List<com.garrarel.conman.character.type.AbstractCharacter> templateListByType = BelmeZa.MonoSingleton<TemplateManager>.Instance.GetTemplateListByType<com.garrarel.conman.character.type.AbstractCharacter>();
		// The map is cleared before it is rebuilt. Dictionary.Add throws if two character
		// templates share a referenceId.
		mCharactersMap.Clear();
		templateListByType.ForEach(delegate(com.garrarel.conman.character.type.AbstractCharacter x)
		{
			mCharactersMap.Add(x.referenceId, x);
		});
	}


	public void LoadDialogScreen()
	{
		ConManScreenManager.Instance.ShowScreen(EScreen.DialogScreen, new Action<BelmeZa.UIScreen>(OnDialogScreenLoaded));
	}

	private void OnDialogScreenLoaded(BelmeZa.UIScreen aUiScreen)
	{
		mDialogController = aUiScreen.GetComponent<DialogController>();
		mDialogController.DialogStepChanged += new DialogStepChangedDelegate(OnDialogStepChanged);
		mDialogController.DialogEndReached += OnDialogEndReached;
		// Listeners are notified only after the controller's events are wired, so they can start a
		// dialog right away.
		this.mDialogControllerReady.Raise();
	}

	public T GetCharacterByReferenceIdentifier<T>(int aReferenceIdentifier) where T : com.garrarel.conman.character.type.AbstractCharacter
	{
		if (!mCharactersMap.TryGetValue(aReferenceIdentifier, out var value))
		{
			return null;
		}
		// Returns null both for an unknown id and for a character that is not of type T.
		return value as T;
	}

	[UsedImplicitly]
	public com.garrarel.conman.character.type.AbstractCharacter GetCharacterByReferenceIdentifier(int aReferenceIdentifier)
	{
		if (!mCharactersMap.TryGetValue(aReferenceIdentifier, out var value))
		{
			return null;
		}
		return value;
	}

	public bool StartDialog(int aReferenceIdentifier)
	{
		// Asking for the dialog that is already running returns false and does not restart it.
		if (aReferenceIdentifier == ActiveDialogReferenceIdentifier)
		{
			return false;
		}
		// Takes the first template with a matching referenceId.
		com.garrarel.conman.dialog.type.Dialog dialog = mAvailableDialogs.Find((com.garrarel.conman.dialog.type.Dialog x) => x.referenceId == aReferenceIdentifier);
		if (dialog == null)
		{
			return false;
		}
		if (!dialog.enabled)
		{
			return false;
		}
		if (dialog.stepList.Count == 0)
		{
			return false;
		}
		// Ending the running dialog first resumes and unblocks the convention and raises
		// DialogEnded. The pause and block below then stay paired with exactly one later resume
		// and unblock.
		if (mActiveDialog != null)
		{
			EndCurrentDialog();
		}
		ActiveDialogReferenceIdentifier = aReferenceIdentifier;
		mActiveDialog = dialog;
		// Sorts the template's own step list in place by order. This lets the controller receive
		// steps in ascending order, and the sorted order persists in the cached template.
		mActiveDialog.stepList.Sort((com.garrarel.conman.dialog.type.DialogStep x, com.garrarel.conman.dialog.type.DialogStep y) => x.order.CompareTo(y.order));
		BelmeZa.MonoSingleton<ConventionModule>.Instance.PauseConvention();
		BelmeZa.MonoSingleton<ConventionBlocker>.Instance.BlockConvention();
		mDialogController.Show(mActiveDialog);
		return true;
	}

	public bool StartDialog(List<int> aReferenceIdentifierList)
	{
		// Passes one identifier picked by Random to the single-id overload, so all of its checks
		// apply to the chosen id.
		return StartDialog(aReferenceIdentifierList.Random());
	}

	public void EndCurrentDialog()
	{
		// Calling this when no dialog is active does nothing. The state is cleared before the hide
		// and the DialogEnded event, so handlers already see IsDialogActive as false.
		if (IsDialogActive)
		{
			mActiveDialog = null;
			ActiveDialogReferenceIdentifier = 0;
			mDialogController.Hide();
			BelmeZa.MonoSingleton<ConventionModule>.Instance.ResumeConvention();
			BelmeZa.MonoSingleton<ConventionBlocker>.Instance.UnblockConvention();
			mDialogEnded.Raise();
		}
	}

	private void OnDialogStepChanged(int aStepIndex)
	{
		// Forwards the controller's step index to this module's subscribers and skips the call
		// when there are none.
		if (mDialogStepChanged != null)
		{
			mDialogStepChanged(aStepIndex);
		}
	}

	private void OnDialogEndReached()
	{
		// A dialog that reaches its end on the controller closes through the same path as a manual
		// end, so the convention is resumed and unblocked either way.
		EndCurrentDialog();
	}
}
