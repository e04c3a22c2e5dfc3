using BelmeZa;
using UnityEngine.UI;

/// <summary>
/// Small HUD shown when a staff member on the floor is tapped: its name and the task it is doing
/// (empty when idle).
/// </summary>
public class StaffInformationHUDController : UIScreen
{
    public Text m_StaffNameText;
    public Text m_StaffTaskText;

    public StaffInformationHUDData Data { get; private set; }

    public override void InitInfos(object aInfos)
    {
        Data = aInfos as StaffInformationHUDData;
        Refresh();
    }

    private void Refresh()
    {
        if (Data == null || CrowdComponent.Instance == null)
        {
            return;
        }

        AbstractStaffController lStaff = CrowdComponent.Instance.GetStaffById(Data.StaffId);
        if (lStaff == null)
        {
            return;
        }

        if (m_StaffNameText != null)
        {
            m_StaffNameText.text = lStaff.Properties.Name;
        }

        if (m_StaffTaskText != null)
        {
            m_StaffTaskText.text = lStaff.TaskSystem.AssignedTask != null ? lStaff.TaskSystem.GetAssignedTaskName() : string.Empty;
        }
    }
}
