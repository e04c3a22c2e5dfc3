using System.Collections;
using System.Collections.Generic;
using BelmeZa;
using UnityEngine;

/// <summary>
/// The reward list of the level-up popup: one LevelUpReward item per reward, each in the container
/// of its index, plus the "fans unlocked" notice at the level that unlocks the fans.
/// </summary>
public class LevelUpPopupRewardDataBase : MonoBehaviour
{
	public List<Transform> m_RewardDataContainerList = new List<Transform>();

	/// <summary>
	/// Shown only when the level reached unlocks the fans.
	/// </summary>
	public GameObject m_FansUnlockedNotice;

	public void SetReward(List<RewardData> aRewardList, bool aIsFansUnlocked)
	{
		if (m_FansUnlockedNotice != null)
		{
			m_FansUnlockedNotice.SetActive(aIsFansUnlocked);
		}
		for (int i = 0; i < m_RewardDataContainerList.Count; i++)
		{
			m_RewardDataContainerList[i].gameObject.SetActive(false);
		}
		if (aRewardList == null || aRewardList.Count == 0)
		{
			return;
		}

		RData lRData = MonoSingleton<ResourceModule>.Instance.Ui.GetLevelupRewardRData();
		if (lRData.IsLoaded)
		{
			SetRewardToUI(lRData, aRewardList);
		}
		else
		{
			StartCoroutine(LoadAndSetRewards(lRData, aRewardList));
		}
	}

	private IEnumerator LoadAndSetRewards(RData aRData, List<RewardData> aRewardList)
	{
		yield return aRData.Load();
		SetRewardToUI(aRData, aRewardList);
	}

	/// <summary>
	/// Rewards beyond the number of containers are not shown.
	/// </summary>
	private void SetRewardToUI(RData aRData, List<RewardData> aRewardList)
	{
		int lCount = Mathf.Min(aRewardList.Count, m_RewardDataContainerList.Count);
		for (int i = 0; i < lCount; i++)
		{
			Transform lContainer = m_RewardDataContainerList[i];
			lContainer.gameObject.SetActive(true);
			GameObject lItem = Instantiate(aRData.target as GameObject);
			lItem.transform.SetParent(lContainer, false);
			lItem.transform.localPosition = Vector3.zero;
			lItem.GetComponent<LevelUpRewardData>().SetReward(aRewardList[i]);
		}
	}
}
