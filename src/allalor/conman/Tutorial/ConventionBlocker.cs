/*
 * Singleton that blocks the convention by switching on its own collider; Init turns it off, so
 * blocking stays disabled until BlockConvention.
 */
using BelmeZa;
using UnityEngine;

namespace Allalor.ConMan.Tutorial
{
    public class ConventionBlocker : MonoSingleton<ConventionBlocker>
    {
        private Collider mCollider;

        protected override void Init()
        {
            this.mCollider = this.GetComponent<Collider>();
            this.mCollider.enabled = false;
        }

        public void BlockConvention()
        {
            mCollider.enabled = true;
        }

        public void UnblockConvention()
        {
            this.mCollider.enabled = false;
        }
    }
}
