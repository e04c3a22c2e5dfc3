/*
 * Fills a set of container transforms with reward entries, one entry per reward. SetReward gets
 * the shared reward prefab resource and fills the containers at once if it is loaded; otherwise it
 * loads the resource in a coroutine and fills them in the callback.
 */
using System.Collections;
using System.Collections.Generic;
using BelmeZa;
using BelmeZa.CommonInterface.RData;
using UnityEngine;

public class FairyGuyPopupRewardDataBase : MonoBehaviour 
{
    public List<Transform> m_RewardDataContainerList = new List<Transform>();

    public virtual void SetReward(List<RewardData> aRewardList)
    {
        var rdata = MonoSingleton<ResourceModule>.Instance.Ui.GetFairyGuyRewardRData();

        if (rdata.IsLoaded)
        {
            SetRewardToUI(rdata, aRewardList);
        }
        else
        {
            StartCoroutine(LoadRData(rdata, rdata1 => SetRewardToUI(rdata1, aRewardList)));
        }
    }

    private static IEnumerator LoadRData(RData aRData, System.Action<RData> aCallback)
    {
        yield return aRData.Load();
        aCallback(aRData);
    }

    private void SetRewardToUI(IRData aRData, IList<RewardData> aRewardList)
    {
        // Reward i goes into container i, so there must be at least as many containers as rewards;
        // extra containers are left unchanged.
        for (int i = 0, endi = aRewardList.Count; i < endi; i++)
        {
            var tr = m_RewardDataContainerList[i];
            tr.gameObject.SetActive(true);
            var go = Instantiate(aRData.target as GameObject);
            go.transform.SetParent(tr);
            go.transform.localPosition = Vector3.zero;
            var fairyGuyRewardData = go.GetComponent<FairyGuyRewardData>();
            fairyGuyRewardData.SetReward(aRewardList[i]);
        }
    }
}
