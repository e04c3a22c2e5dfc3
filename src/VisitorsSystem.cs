/*
 * Tracks visitors admitted up to a capacity, plus a separate bounded list of visitors on their
 * way. AddVisitorComeOver registers a visitor as coming. AddVisitor admits it and drops it from
 * that list, or cancels its visit when disabled or full. RemoveVisitor drops it from both lists.
 * Once per second of convention time, OnUpdate prunes entries that have become null.
 * InitializeStatic must run before the first OnUpdate, because OnUpdate reads the shared time
 * context it sets.
 */
using BelmeZa;
using System.Collections.Generic;
using System;
using DG.Tweening;
using UnityEngine;

public class VisitorsSystem : MonoBehaviour, IUpdatable
{
	private int mCapacityBuff;

	protected const float kTimeInterval = 1f;
	
	public List<Visitor> VisitorList = new List<Visitor>();
	private int mCapacity = 1;

	public int VisitorsComingCapacity = 50;

	[ReadOnly]
	public List<Visitor> VisitorsComingOver = new List<Visitor>();
	/// <summary>
	/// Counts every successful AddVisitor and is never decremented here.
	/// </summary>
	public int VisitorsCount;
	public int VisitTimeLimitInSeconds;

	private float mElapsedTime;

	private static TimeContext sTimeContext;

	public event Action<Visitor> VisitorAdded;
	public event Action<Visitor> VisitorRemoved;

	/// <summary>
	/// The getter adds the buff to the base value, but the setter replaces only the base: with base
	/// 3 and buff 2 it reads 5, and setting it to 4 then reads 6.
	/// </summary>
	public int Capacity
	{
		get { return mCapacity + mCapacityBuff; }
		set { mCapacity = value; }
	}

	public int CapacityBuff
	{
		get => mCapacityBuff;
		set => mCapacityBuff = value;
	}

	public bool IsAtCapacity => VisitorList.Count >= Capacity;

	public bool TooManyVisitorsComing => VisitorsComingOver.Count >= VisitorsComingCapacity;

	public int VisitorsInUseCount => VisitorList.Count;

	public static void InitializeStatic()
	{
		// The time context is static and shared by all instances, so only the first call fetches
		// it.
		if (sTimeContext != null)
		{
			return;
		}

		sTimeContext = MonoSingleton<TimeModule>.Instance.GetTimeContext(ETimeContext.Convention);
	}

	private void Start()
	{
		VisitorsComingOver = new List<Visitor>();
        
		MonoSingleton<UpdateManager>.Instance.Register(this);
	}

	private void OnDestroy()
	{
		if(MonoSingleton<UpdateManager>.IsInstantiated)
			MonoSingleton<UpdateManager>.Instance.Unregister(this);
	}

	public void OnUpdate()
	{
		mElapsedTime += sTimeContext.DeltaTime;
		
		if(mElapsedTime < kTimeInterval)
			return;
		
		// Resetting to zero rather than subtracting the interval drops any time past one second.
		mElapsedTime = 0f;
		
		int visitorsCount = VisitorList.Count;
		// Walks backwards so that RemoveAt does not shift entries not yet checked; destroyed Unity
		// objects compare equal to null.
		for (int i = visitorsCount - 1; i >= 0; i--)
		{
			if(VisitorList[i] == null)
				VisitorList.RemoveAt(i);
		}
	}

	public bool AddVisitor(Visitor visitor)
	{
		if(!this.enabled || IsAtCapacity)
		{
			visitor.CancelVisit();
			return false;
		}
		
		VisitorsCount++;
		VisitorList.Add(visitor);
		
		if(VisitorsComingOver.Contains(visitor))
			VisitorsComingOver.Remove(visitor);

		RaiseVisitorAdded(visitor);
		return true;
	}

	public bool AddVisitorComeOver(Visitor visitor)
	{
		if(!this.enabled || VisitorsComingOver.Count >= VisitorsComingCapacity)
			return false;

		// Returns true even when the visitor was already listed.
		if(!VisitorsComingOver.Contains(visitor))
			VisitorsComingOver.Add(visitor);
        
		return true;
	}

	public void PreventVisitorFromComingOver(Visitor visitor)
	{
		if(VisitorsComingOver.Contains(visitor))
		{
			VisitorsComingOver.Remove(visitor);
		}
	}
	
	/// <summary>
	/// VisitorRemoved is raised even if the visitor was in neither list.
	/// </summary>
	public void RemoveVisitor(Visitor aVisitor)
	{
		VisitorList.Remove(aVisitor);
		
		if(VisitorsComingOver.Contains(aVisitor))
			VisitorsComingOver.Remove(aVisitor);
        
		VisitorRemoved?.Invoke(aVisitor);
	}

	public void CancelAllVisitors()
	{
		// RemoveVisitor edits VisitorList, so a copy is walked.
		new List<Visitor>(VisitorList).ForEach(RemoveVisitor);
		VisitorList.Clear();
	}

	private void RaiseVisitorAdded(Visitor aVisitor)
	{
		VisitorAdded?.Invoke(aVisitor);
	}
	
}
