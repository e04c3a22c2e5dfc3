/// <summary>
/// Implements the cloud controller calls with no remote storage. Fetch, load, save and delete each
/// report success after a fixed 1.5 second delay scheduled through the application manager, and
/// load also returns an empty string. The cloud-save query calls back at once with both flags true.
/// Initialize does nothing, so there is no required call order.
/// </summary>
public class NoCloudController : ICloudController {

	private const float FAKE_CLOUD_TIME_IN_SECONDS = 1.5f;
	
	public   void Initialize() {

	}
	
	public   void FetchSaveStates(System.Action<bool> aCallback) {

		//Test fake call
		ApplicationManager.Instance.DelayCall(() => {
			aCallback(true);
		}, FAKE_CLOUD_TIME_IN_SECONDS);
	}

	public   void IsCloudSave(System.Action<bool, bool> aCallback) {
		aCallback(true, true);
	}
	
	public   void LoadFromCloud(int aSaveStateIndex, System.Action<bool, string> aCallback) {

		//Test fake call
		ApplicationManager.Instance.DelayCall(() => {
			aCallback(true, string.Empty);
		}, FAKE_CLOUD_TIME_IN_SECONDS);
	}

	public   void SaveToCloud(int aSaveStateIndex, string aStringToSave, System.Action<bool> aCallback) {

		//Test fake call
		ApplicationManager.Instance.DelayCall(() => {
			aCallback(true);
		}, FAKE_CLOUD_TIME_IN_SECONDS);
	}

	public   void DeleteCloudSave(int aSaveStateIndex, System.Action<bool> aCallback) {

		//Test fake call
		ApplicationManager.Instance.DelayCall(() => {
			aCallback(true);
		}, FAKE_CLOUD_TIME_IN_SECONDS);
	}
}
