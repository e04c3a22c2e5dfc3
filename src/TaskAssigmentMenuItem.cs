/*
 * Pooled virtual-scroll row holding one staff button. Unpooling binds the entry's button data and
 * callbacks, pooling clears them, and clicks or contract endings are forwarded to handlers stored
 * on the scroll entry.
 */
using UnityEngine;

using BelmeZa;

public class TaskAssigmentMenuItem : VirtualScrollItem {

	public TaskAssigmentMenuButton  m_Button;

	public TaskAssigmentMenuScrollEntry Entry
	{
		get { return MetaData.Entry as TaskAssigmentMenuScrollEntry; }
	}

	public override void UnPool (IVirtualScrollItemMetaData aMetaData)
	{
		base.UnPool (aMetaData);
		TaskAssigmentMenuScrollEntryData data = (TaskAssigmentMenuScrollEntryData)aMetaData.Entry.Data;
		m_Button.gameObject.SetActive(true);
		m_Button.SetButtonData(data.Data, false);
		// Plain assignment replaces callbacks left over from the row's previous entry instead of
		// adding to them.
		m_Button.Clicked = OnButtonClicked;
		m_Button.ContractedEnded = OnStaffContractEnded;
	}

	public override void Pool ()
	{
		m_Button.ClearButtonData();
		base.Pool ();
	}

	private void OnButtonClicked(TaskAssigmentMenuButton aButton)
	{
		RaiseStaffSelected(aButton);
	}

	private void RaiseStaffSelected(TaskAssigmentMenuButton aButton)
	{
		if(Entry.ButtonClickHandler != null) Entry.ButtonClickHandler(aButton);
	}

	private void OnStaffContractEnded(TaskAssigmentMenuButton aButton)
	{
		if(Entry.StaffContractEndHandler != null)
		{
			// Passes the entry rather than the button, so the handler receives the list entry
			// itself.
			Entry.StaffContractEndHandler(Entry);
		}
	}
}
