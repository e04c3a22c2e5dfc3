/*
 * Sprite swap override that also reports its selection state, interactability and state changes.
 */
namespace BelmeZa
{
    using System;

    public interface ISpriteSelectableOverride : ISpriteSwapOverride
    {
        int CurrentSelectionState { get; }
        bool interactable { get; }

        event Action<int, bool> StateUpdated;
        void ClearStateUpdate();
    }
}
