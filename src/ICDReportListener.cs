/*
 * Receives report dispatches; implementers handle each CDDispatch in OnReport.
 */
using UnityEngine;

public interface ICDReportListener {
    void OnReport(CDDispatch aCDDispatch);
}
