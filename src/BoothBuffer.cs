/*
 * Keeps the list of nearby booths that a decoration's buff applies to. It finds them with a
 * physics sphere query of size Radius around the decoration's position. Initialize takes the
 * owning DecorationController, runs a full scan and subscribes to the ConventionComponent booth
 * events. Added, moved and removed booths then update the list one at a time, and OnDestroy
 * unregisters this buffer from every listed booth and unsubscribes. All queries share one fixed
 * collider buffer, and subclasses narrow which booths qualify by overriding ValidateBooth.
 */
using System.Collections.Generic;
using com.garrarel.conman.buff.type;
using BelmeZa;
using BelmeZa.Extension.Dotnet;
using UnityEngine;

public class BoothBuffer : AbstractDecorationBuffer
{
	private DecorationController mController;

	private readonly List<BoothController> mBoothList = new List<BoothController>();

	private readonly List<BoothController> mPreviousBoothList = new List<BoothController>();

	/// <summary>
	/// OverlapSphereNonAlloc writes at most 32 hits, so colliders in range beyond the first 32 are
	/// not seen by any scan.
	/// </summary>
	private readonly Collider[] mColliderList = new Collider[32];

	public override void Initialize()
	{
		mController = GetComponent<DecorationController>();

		RefreshBoothList();
		ConventionComponent.Instance.OnAddBoothToList += OnAddBoothToList;
		ConventionComponent.Instance.OnRemoveBoothFromList += OnRemoveBoothFromList;
		ConventionComponent.Instance.OnBoothChangedPlace += OnBoothChangedPlace;
	}

	protected virtual void OnDestroy()
	{
		mBoothList.ForEach(booth => booth.UnregisterBuffer(this));

		ConventionComponent.Instance.OnAddBoothToList -= OnAddBoothToList;
		ConventionComponent.Instance.OnRemoveBoothFromList -= OnRemoveBoothFromList;
		ConventionComponent.Instance.OnBoothChangedPlace -= OnBoothChangedPlace;
	}

	private void OnAddBoothToList(BoothController aBooth)
	{
		if (!ValidateBooth(aBooth))
		{
			return;
		}

		// The non-allocating query only overwrites the slots it fills, so without this clear,
		// leftover colliders from the previous query would be read as in range.
		System.Array.Clear(mColliderList, 0, mColliderList.Length);
		Physics.OverlapSphereNonAlloc(transform.position, Radius, mColliderList);
		mColliderList.ForEachExt(boothCollider =>
		                         {
			                         if (boothCollider == null)
			                         {
				                         return;
			                         }

			                         // A booth's colliders may sit on child objects, so the booth
			                         // is found upward from the hit; several colliders can resolve
			                         // to the same booth, which AddUnique keeps from duplicating
			                         // in the list.
			                         var booth = boothCollider.GetComponentInParent<BoothController>();
			                         if (booth != aBooth)
			                         {
				                         return;
			                         }

			                         mBoothList.AddUnique(booth);

			                         booth.RegisterBuffer(this);
		                         });
	}

	private void OnRemoveBoothFromList(BoothController aBooth)
	{
		// When the removed booth is this decoration's own booth, every listed booth drops this
		// buffer while the list keeps its entries; any other booth is only taken off the list,
		// without UnregisterBuffer.
		if (aBooth == mController)
		{
			mBoothList.ForEach(booth => booth.UnregisterBuffer(this));
		}
		else
		{
			mBoothList.Remove(aBooth);
		}
	}

	private void OnBoothChangedPlace(BoothController aBooth)
	{
		// If the decoration itself moved, every distance changed, so a full rescan replaces the
		// one-booth check.
		if (aBooth == mController)
		{
			RefreshBoothList();
			return;
		}

		if (!ValidateBooth(aBooth))
		{
			return;
		}

		var withinRange = false;

		System.Array.Clear(mColliderList, 0, mColliderList.Length);
		Physics.OverlapSphereNonAlloc(transform.position, Radius, mColliderList);
		mColliderList.ForEachExt(boothCollider =>
		                         {
			                         if (boothCollider == null)
			                         {
				                         return;
			                         }

			                         // Once the moved booth has been seen in range, the remaining
			                         // colliders need no check.
			                         if (withinRange)
			                         {
				                         return;
			                         }

			                         var booth = boothCollider.GetComponentInParent<BoothController>();
			                         if (booth == aBooth)
			                         {
				                         withinRange = true;
			                         }
		                         });

		// Four cases: listed and in range does nothing; listed and out of range unregisters;
		// unlisted and in range registers; unlisted and out of range does nothing.
		if (mBoothList.Contains(aBooth))
		{
			if (withinRange)
			{
				return;
			}

			mBoothList.Remove(aBooth);
			aBooth.UnregisterBuffer(this);
		}
		else if (withinRange)
		{
			mBoothList.Add(aBooth);
			aBooth.RegisterBuffer(this);
		}
	}

	/// <summary>
	/// Diffs the new scan against a snapshot so that only booths that changed are touched; for
	/// example previous {A,B} and new {B,C} unregisters A, registers C and leaves B alone.
	/// </summary>
	private void RefreshBoothList()
	{
		mPreviousBoothList.Clear();
		mPreviousBoothList.AddRange(mBoothList);

		mBoothList.Clear();
		System.Array.Clear(mColliderList, 0, mColliderList.Length);
		Physics.OverlapSphereNonAlloc(transform.position, Radius, mColliderList);
		mColliderList.ForEachExt(boothCollider =>
		                         {
			                         if (boothCollider == null)
			                         {
				                         return;
			                         }

			                         var booth = boothCollider.GetComponentInParent<BoothController>();
			                         if (ValidateBooth(booth))
			                         {
				                         mBoothList.AddUnique(booth);
			                         }
		                         });

		mPreviousBoothList
			.ForAll(booth => !mBoothList.Contains(booth),
			        booth => booth.UnregisterBuffer(this));

		mBoothList
			.ForAll(booth => !mPreviousBoothList.Contains(booth),
			        booth => booth.RegisterBuffer(this));
	}

	/// <summary>
	/// The base rule requires a booth that exists and is not the decoration's own booth; overrides
	/// add conditions with AND on top of it.
	/// </summary>
	protected virtual bool ValidateBooth(BoothController aBooth)
	{
		return (aBooth != null) &&
		       (aBooth != mController);
	}
}
