/*
 * Drives a cloud-save panel with three views: a syncing message, a retry or not-found message, and
 * the save details. Callers pick the view with the Display methods. Localize fills the fixed
 * labels and connects the retry button, so it has to run before a press can reach RetryRequested.
 * OnDestroy clears the event's subscribers and removes the button listener.
 */
using System;
using BelmeZa;
using UnityEngine;
using UnityEngine.UI;

public class CloudSaveDisplay : MonoBehaviour
{
    [Header("Syncing")]
    public GameObject SyncingContainer;
    public Text SyncProgressLabel;

    [Header("Retry")]
    public GameObject RetryContainer;
    public Text RetryLabel;
    public ButtonIgloo RetryButton;

    [Header("Details")]
    public GameObject CloudContainer;
    public SaveGameDisplay SaveGameDisplay;

    public event Action RetryRequested;

    protected void OnDestroy()
    {
        // Setting the event to null drops every subscriber, so none is kept alive past this
        // component.
        RetryRequested = null;
        RetryButton.onClick.RemoveListener(OnRetryButtonPressed);
    }

    public void Localize()
    {
        SaveGameDisplay.Localize(true);

        SyncProgressLabel.text = EAppStringId.GetString(EAppStringId.Ui_Cloud_Popup_Retrieving_Data);

        RetryButton.SetLabelText(EAppStringId.GetString(EAppStringId.Cloud_Warning_Popup_Retry_Button));
        // The listener is added here rather than at startup, so retry presses are forwarded only
        // after Localize has run.
        RetryButton.onClick.AddListener(OnRetryButtonPressed);
    }

    public void DisplayLoading()
    {
        SyncingContainer.SetActive(true);
        CloudContainer.SetActive(false);
        RetryContainer.SetActive(false);
    }

    public void DisplayRetry()
    {
        RetryLabel.text = EAppStringId.GetString(EAppStringId.Ui_Cloud_Popup_Data_Not_Retrieved);

        SyncingContainer.SetActive(false);
        CloudContainer.SetActive(false);
        RetryContainer.SetActive(true);
    }

    public void DisplayNotFound()
    {
        // This reuses the retry container from DisplayRetry; only the label text differs.
        RetryLabel.text = EAppStringId.GetString(EAppStringId.Ui_Settings_No_Cloud_Data);

        SyncingContainer.SetActive(false);
        CloudContainer.SetActive(false);
        RetryContainer.SetActive(true);
    }

    public void DisplaySaveStateInformation(GenericSaveState aSaveState)
    {
        SyncingContainer.SetActive(false);
        CloudContainer.SetActive(true);

        SaveGameDisplay.UpdateDisplay(aSaveState);
    }

    private void OnRetryButtonPressed()
    {
        // Forwards the button press to whoever subscribed to RetryRequested.
        RetryRequested.Raise();
    }

}
