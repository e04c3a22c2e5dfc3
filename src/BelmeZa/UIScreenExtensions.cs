/*
 * Extension method that lists the uGUI raycasters found on a screen object and its children.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace BelmeZa
{
    public static class UIScreenExtensions
    {
        /// <summary>
        /// get base raycasters
        /// </summary>
        public static System.Collections.Generic.IEnumerable<MonoBehaviour> GetBaseRaycasters(this UnityBehaviour aScreen)
        {
          // Components on inactive objects are skipped.
          return aScreen.gameObject.GetComponentsInChildren<BaseRaycaster>();
        }
    }
}
