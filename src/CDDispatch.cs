/// <summary>
/// One message sent through CDCore: its id, whether it is a command or a report, and its
/// parameters in the order the sender passed them.
/// </summary>
public class CDDispatch
{
    public CDDispatchId m_DispatchID;
    public CDDispatchType m_DispatchType;
    public object[] m_Params;

    public CDDispatch(CDDispatchId aDispatchId, CDDispatchType aDispatchType, object[] aParams)
    {
        m_DispatchID = aDispatchId;
        m_DispatchType = aDispatchType;
        m_Params = aParams ?? new object[0];
    }
}
