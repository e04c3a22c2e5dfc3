using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The debug panel the cheat module binds (CheatModule.LoadCheatConsole): one page of cheats at a
/// time, a row per cheat drawn by the renderer prefab of its kind, the page title, and buttons that
/// ask the module to close the panel or turn the page.
/// </summary>
public class CheatConsole : MonoBehaviour
{
    public Text m_CategoryLabel;
    public Transform m_CheatContainer;

    /// <summary>Row prefabs by cheat kind (CallbackCheatRenderer, ToggleCheatRenderer, InputCheatRenderer).</summary>
    public AbstractCheatRenderer m_CallbackCheatRendererPrefab;
    public AbstractCheatRenderer m_ToggleCheatRendererPrefab;
    public AbstractCheatRenderer m_InputCheatRendererPrefab;

    public Button m_CloseButton;
    public Button m_PreviousCategoryButton;
    public Button m_NextCategoryButton;

    public event Action CloseRequested;
    public event Action PreviousCategoryRequested;
    public event Action NextCategoryRequested;

    private readonly List<AbstractCheatRenderer> mRendererList = new List<AbstractCheatRenderer>();

    private void Start()
    {
        if (m_CloseButton != null)
            m_CloseButton.onClick.AddListener(OnCloseButtonClicked);
        if (m_PreviousCategoryButton != null)
            m_PreviousCategoryButton.onClick.AddListener(OnPreviousCategoryButtonClicked);
        if (m_NextCategoryButton != null)
            m_NextCategoryButton.onClick.AddListener(OnNextCategoryButtonClicked);
    }

    private void OnDestroy()
    {
        if (m_CloseButton != null)
            m_CloseButton.onClick.RemoveListener(OnCloseButtonClicked);
        if (m_PreviousCategoryButton != null)
            m_PreviousCategoryButton.onClick.RemoveListener(OnPreviousCategoryButtonClicked);
        if (m_NextCategoryButton != null)
            m_NextCategoryButton.onClick.RemoveListener(OnNextCategoryButtonClicked);
    }

    public void ToggleShowHideConsole()
    {
        ToggleShowHideConsole(!gameObject.activeSelf);
    }

    public void ToggleShowHideConsole(bool aIsShown)
    {
        gameObject.SetActive(aIsShown);
    }

    /// <summary>
    /// Shows no page (no cheat registered yet).
    /// </summary>
    public void Refresh()
    {
        ClearRenderers();
        if (m_CategoryLabel != null)
            m_CategoryLabel.text = string.Empty;
    }

    /// <summary>
    /// Shows the page of the category: one row per cheat, in list order. Cheats of a kind without a
    /// renderer prefab are skipped.
    /// </summary>
    public void Refresh(ECheatCategory aCategory, List<AbstractCheat> aCheatList)
    {
        ClearRenderers();
        if (m_CategoryLabel != null)
            m_CategoryLabel.text = aCategory.Name;

        for (int i = 0; i < aCheatList.Count; i++)
        {
            AbstractCheatRenderer prefab = GetRendererPrefab(aCheatList[i].CheatType);
            if (prefab == null)
                continue;

            AbstractCheatRenderer renderer = Instantiate(prefab, m_CheatContainer != null ? m_CheatContainer : transform);
            renderer.SetCheat(aCheatList[i]);
            mRendererList.Add(renderer);
        }
    }

    private AbstractCheatRenderer GetRendererPrefab(ECheatType aCheatType)
    {
        switch (aCheatType)
        {
            case ECheatType.Callback:
                return m_CallbackCheatRendererPrefab;
            case ECheatType.Toggle:
                return m_ToggleCheatRendererPrefab;
            case ECheatType.Input:
                return m_InputCheatRendererPrefab;
            default:
                return null;
        }
    }

    private void ClearRenderers()
    {
        for (int i = 0; i < mRendererList.Count; i++)
        {
            if (mRendererList[i] != null)
                Destroy(mRendererList[i].gameObject);
        }
        mRendererList.Clear();
    }

    private void OnCloseButtonClicked()
    {
        if (CloseRequested != null)
            CloseRequested();
    }

    private void OnPreviousCategoryButtonClicked()
    {
        if (PreviousCategoryRequested != null)
            PreviousCategoryRequested();
    }

    private void OnNextCategoryButtonClicked()
    {
        if (NextCategoryRequested != null)
            NextCategoryRequested();
    }
}
