/*
 * Sets up singleton game modules that wait for the application to be ready before they wire
 * themselves up. Init subscribes to ApplicationReady. When that fires, the handler unsubscribes
 * itself, hooks template-update and save-unload events, then calls OnModuleReady, so subclasses
 * never see those events before readiness. Template updates reach subclasses only when the
 * reported code is Success. OnDestroy detaches from each manager that still exists, then calls the
 * subclass Destroy.
 */
using com.garrarel.snowstorm.template;
using BelmeZa;
using UnityEngine;

public abstract class AbstractModule<T> : MonoSingleton<T> where T : AbstractModule<T> {

    public bool IsModuleEnabled = true;

    protected abstract void Destroy();
    protected abstract void OnModuleReady();
    protected abstract void OnTemplateFilesUpdated();


    #region Initialization

    protected void OnDestroy() {
        // Each unsubscribe is guarded, so a manager already torn down at shutdown is never reached
        // through Instance.
        if (ApplicationManager.IsInstantiated) {
			ApplicationManager.Instance.ApplicationReady -= OnApplicationReady;
        }
        if (TemplateManager.IsInstantiated) {
            TemplateManager.Instance.OnTemplateFilesUpdated -= OnTemplateFilesUpdated;
        }
        if (SaveModule.IsInstantiated) {
            SaveModule.Instance.SaveStateUnloaded -= OnSaveStateUnloaded;
        }
        Destroy();
    }

    protected sealed override void Init() {
        MonoSingleton<ApplicationManager>.Instance.ApplicationReady += OnApplicationReady;
    }

    private void OnApplicationReady() {
		MonoSingleton<ApplicationManager>.Instance.ApplicationReady -= OnApplicationReady;
        MonoSingleton<TemplateManager>.Instance.OnTemplateFilesUpdated += OnTemplateFilesUpdated;
        MonoSingleton<SaveModule>.Instance.SaveStateUnloaded += OnSaveStateUnloaded;
        OnModuleReady();
    }

    private void OnTemplateFilesUpdated(ETemplateErrorCode aErrorCode) {
        if (aErrorCode == ETemplateErrorCode.Success) {
            OnTemplateFilesUpdated();
        }
    }

    protected virtual void OnSaveStateUnloaded() { }

    #endregion

    #region Content invalidation

    public void Invalidate()
    {
        OnInvalidate();
    }

    protected virtual void OnInvalidate() {}

    #endregion

}
