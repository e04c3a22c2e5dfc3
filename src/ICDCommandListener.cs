/*
 * Receives command dispatches; implementers handle each CDDispatch in OnCommand.
 */
using UnityEngine;

public interface ICDCommandListener {
    void OnCommand(CDDispatch aCDDispatch);
}
