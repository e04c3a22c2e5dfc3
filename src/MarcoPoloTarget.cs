/*
 * Bridges a MarcoPoloController click to a callback: Start registers OnClicked with the
 * controller, and MarcoClicked arms a flag. A click fires the stored callback only while armed,
 * then disarms it.
 */
using UnityEngine;
using allalor.conman.input;
using System;

public class MarcoPoloTarget : MonoBehaviour 
{
	public MarcoPoloController		Controller;
	Action							mCallBackOnTargetClicked;
	bool							mMarcoClicked;
	// Use this for initialization
	void Start () 
	{
		Controller 						= GetComponent<MarcoPoloController>();
		Controller.StartedMarcoPoloEvent(OnClicked);
		
	}

	public void SetCallBack(Action aCallback)
	{
		mCallBackOnTargetClicked		= aCallback;
	}

	public void MarcoClicked()
	{
		mMarcoClicked = true;
	}

	void OnClicked(TouchInfo aTouchInfo)
	{
		if(mMarcoClicked == false)
		{
			return;
		}
		if(mCallBackOnTargetClicked == null)
		{
			return;
		}
		mCallBackOnTargetClicked();
		mMarcoClicked = false;
	}




}
