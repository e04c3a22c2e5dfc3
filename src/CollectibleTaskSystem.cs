using System;
using System.Collections.Generic;
using com.garrarel.conman.collectible.task;

/// <summary>
/// Runs the collectible tasks. Each task template gets a task object of its ECollectibleTask class
/// and a saved CollectibleTaskData (GenericSaveState.CollectibleTaskList). When a task moves its
/// collectible to a new condition, the player receives a copy of the collectible at that condition
/// and the task's bonus is applied at it.
/// </summary>
public class CollectibleTaskSystem
{
    private const string TaskClassNameFormat = "CollectibleTask{0}";

    private readonly CollectibleModule mModule;
    private readonly List<AbstractCollectibleTask> mTaskList = new List<AbstractCollectibleTask>();
    private readonly Dictionary<int, CollectibleAppliedBuff> mBuffByTaskId = new Dictionary<int, CollectibleAppliedBuff>();
    private List<CollectibleTaskData> mDataList = new List<CollectibleTaskData>();

    public Dictionary<int, CollectibleTask> TemplateById { get; private set; }

    public CollectibleTaskSystem(CollectibleModule aModule)
    {
        mModule = aModule;
        TemplateById = new Dictionary<int, CollectibleTask>();
    }

    public void SetTemplateList(List<CollectibleTask> aTemplateList)
    {
        TemplateById.Clear();
        if (aTemplateList != null)
        {
            aTemplateList.ForEach(template => TemplateById[template.referenceId] = template);
        }
    }

    /// <summary>
    /// Builds the tasks from the save's task list; templates without saved data get new data,
    /// added to that list, at their initial condition.
    /// </summary>
    public void Load(List<CollectibleTaskData> aDataList)
    {
        Unload();
        mDataList = aDataList ?? new List<CollectibleTaskData>();

        foreach (CollectibleTask template in TemplateById.Values)
        {
            CollectibleTaskData data = mDataList.Find(taskData => taskData.ReferenceId == template.referenceId);
            if (data == null)
            {
                data = new CollectibleTaskData { ReferenceId = template.referenceId, Condition = template.initialCondition };
                mDataList.Add(data);
            }

            ApplyBuff(template, data);

            AbstractCollectibleTask task = CreateTask((ECollectibleTask)template.taskType);
            if (task == null)
            {
                continue;
            }

            task.Initialize(template, data);
            task.ConditionReached += OnConditionReached;
            mTaskList.Add(task);
        }
    }

    public void Unload()
    {
        mTaskList.ForEach(task =>
        {
            task.ConditionReached -= OnConditionReached;
            task.Dispose();
        });
        mTaskList.Clear();

        foreach (CollectibleAppliedBuff buff in mBuffByTaskId.Values)
        {
            mModule.BuffSystem.RemoveBuff(buff);
        }
        mBuffByTaskId.Clear();
    }

    private static AbstractCollectibleTask CreateTask(ECollectibleTask aType)
    {
        Type type = Type.GetType(string.Format(TaskClassNameFormat, (int)aType));
        if (type == null || !typeof(AbstractCollectibleTask).IsAssignableFrom(type))
        {
            return null;
        }
        return (AbstractCollectibleTask)Activator.CreateInstance(type);
    }

    /// <summary>
    /// The running task of the template, or null once it is complete (or has no task class).
    /// </summary>
    public AbstractCollectibleTask GetTask(int aReferenceId)
    {
        return mTaskList.Find(task => task.Template.referenceId == aReferenceId && !task.IsCompleted);
    }

    /// <summary>
    /// The running task of the given kind, or null once it is complete (or none exists).
    /// </summary>
    public AbstractCollectibleTask GetTask(ECollectibleTask aType)
    {
        return mTaskList.Find(task => task.Type == aType && !task.IsCompleted);
    }

    public void CompleteTask(int aReferenceId)
    {
        CompleteTask(aReferenceId, (int)ECollectibleCondition.Signed);
    }

    /// <summary>
    /// Moves the task's collectible straight to the given condition (a purchase or a cheat).
    /// </summary>
    public void CompleteTask(int aReferenceId, int aCondition)
    {
        AbstractCollectibleTask task = mTaskList.Find(item => item.Template.referenceId == aReferenceId);
        if (task != null)
        {
            task.SetCondition((ECollectibleCondition)aCondition);
        }
    }

    /// <summary>
    /// Puts the task back at its initial condition, takes its collectible and bonus away.
    /// </summary>
    public void ResetTask(int aReferenceId)
    {
        CollectibleTask template;
        if (!TemplateById.TryGetValue(aReferenceId, out template))
        {
            return;
        }

        CollectibleTaskData data = mDataList.Find(taskData => taskData.ReferenceId == aReferenceId);
        if (data != null)
        {
            data.Condition = template.initialCondition;
            data.NormalizedProgress = 0;
        }

        CollectibleAppliedBuff buff;
        if (mBuffByTaskId.TryGetValue(aReferenceId, out buff))
        {
            mModule.BuffSystem.RemoveBuff(buff);
            mBuffByTaskId.Remove(aReferenceId);
        }

        mModule.Uncollect(template.collectibleReferenceIdentifier);

        AbstractCollectibleTask task = mTaskList.Find(item => item.Template.referenceId == aReferenceId);
        if (task != null && data != null)
        {
            task.Dispose();
            task.Initialize(template, data);
        }
    }

    /// <summary>
    /// Adds a share of their current target to every running task of the given kind.
    /// </summary>
    public void ProgressTask(ECollectibleTask aType, float aNormalizedAmount)
    {
        mTaskList.FindAll(task => task.Type == aType && !task.IsCompleted).ForEach(task => task.AddNormalizedProgress(aNormalizedAmount));
    }

    private void OnConditionReached(AbstractCollectibleTask aTask, ECollectibleCondition aCondition)
    {
        mModule.Collect(aTask.Template.collectibleReferenceIdentifier, (int)aCondition);
        ApplyBuff(aTask.Template, aTask.Data);
    }

    private void ApplyBuff(CollectibleTask aTemplate, CollectibleTaskData aData)
    {
        CollectibleAppliedBuff buff;
        if (mBuffByTaskId.TryGetValue(aTemplate.referenceId, out buff))
        {
            mModule.BuffSystem.RemoveBuff(buff);
            mBuffByTaskId.Remove(aTemplate.referenceId);
        }

        buff = mModule.BuffSystem.ApplyBuff(aTemplate.buffReferenceId, (ECollectibleCondition)aData.Condition);
        if (buff != null)
        {
            mBuffByTaskId[aTemplate.referenceId] = buff;
        }
    }
}
