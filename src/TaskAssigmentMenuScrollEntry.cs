/*
 * Scroll entry carrying the click and contract-end callbacks that TaskAssigmentMenuItem forwards
 * to; either may be null, which the item checks before calling. OnDestroy releases both
 * references.
 */
using System;
using BelmeZa;

public class TaskAssigmentMenuScrollEntry : VirtualScrollEntry {

	public Action<TaskAssigmentMenuButton> ButtonClickHandler;
	public Action<TaskAssigmentMenuScrollEntry> StaffContractEndHandler;

	public TaskAssigmentMenuScrollEntry(RData aRData, TaskAssigmentMenuScrollEntryData aData, Action<TaskAssigmentMenuButton> aButtonClickHandler, Action<TaskAssigmentMenuScrollEntry> aStaffContractEndHandler)
		: base(aRData, aData)
	{
		ButtonClickHandler = aButtonClickHandler;
		StaffContractEndHandler = aStaffContractEndHandler;
	}

	private void OnDestroy()
	{
		ButtonClickHandler = null;
		StaffContractEndHandler = null;
	}
}
