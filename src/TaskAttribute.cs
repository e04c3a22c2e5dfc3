/*
 * Attribute that tags a task with a name and an integer base time, both fixed at construction.
 */
using System;
using BelmeZa;

public class TaskAttribute : Attribute
{
    public readonly int BasicTime;
    public readonly string TaskName;

    public TaskAttribute(int aBasicTime, string aTaskName)
    {
        BasicTime = aBasicTime;
        TaskName = aTaskName;
    }
}
