/*
 * Inspector-set employee slots, each a parent transform with a default facing flag.
 */
using System;
using UnityEngine;

public class BoothEmployeesController : MonoBehaviour
{
	public EmployeeProperties[] Employees;
}

[Serializable]
public class EmployeeProperties
{
	public Transform Container;

	public bool IsLookingRightByDefault;
}
