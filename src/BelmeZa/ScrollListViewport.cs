/*
 * Exposes the config's mask RectTransform as a viewport whose edges and size are inset by the
 * config's padding. Init must run before any edge or size property is read, because those read
 * m_RectTransformRef and m_Config. Start sets IsReady and raises Ready once, so code subscribing
 * later should check IsReady first.
 */
using System;
using UnityEngine;

namespace BelmeZa
{
    public class ScrollListViewport : UnityBehaviour, IScrollListViewport, IVirtualScrollListComponent
    {
        protected IVirtualScrollListConfig  m_Config;
        protected RectTransform             m_RectTransformRef;

        public virtual bool IsReady
        {
            get; 
            private set;
        }

        private Action m_ReadyCallback;

        public event Action Ready
        {
            // The compare-and-swap loop retries if another thread replaced the handler list
            // between the read and the write, so no subscription is lost.
            add
            {
                Action orig, cmp;
                do {
                    orig = m_ReadyCallback;
                    cmp = (Action) Delegate.Combine(orig, value);
                } while (orig != System.Threading.Interlocked.CompareExchange(ref m_ReadyCallback, cmp, orig));
            }
            remove
            {
                Action orig, cmp;
                do {
                    orig = m_ReadyCallback;
                    cmp = (Action) Delegate.Remove(orig, value);
                } while (orig != System.Threading.Interlocked.CompareExchange(ref m_ReadyCallback, cmp, orig));
            }
        }

        public virtual void Init(IVirtualScrollListConfig aConfig)
        {
            this.m_Config = aConfig;
            // The cast throws InvalidCastException if MaskTransform is not a RectTransform.
            this.m_RectTransformRef   = (RectTransform) this.m_Config.MaskTransform;
        }

        protected void OnDestroy()
        {
            this.m_ReadyCallback = null;
            this.m_Config       = null;
            this.m_RectTransformRef       = null;
            base.OnDestroy();
        }

        public virtual float Top
        {
            get { return this.m_RectTransformRef.rect.yMax - this.m_Config.PaddingTop; }
        }
        
        public virtual float Bottom
        {
            get { return this.m_RectTransformRef.rect.yMin + this.m_Config.PaddingBottom; }
        }
        
        public virtual float Left
        {
            get { return this.m_RectTransformRef.rect.xMin + this.m_Config.PaddingLeft; }
        }
        
        public virtual float Right
        {
            get { return this.m_RectTransformRef.rect.xMax - this.m_Config.PaddingRight; }
        }
        
        public virtual float Height
        {
            // With a rect height of 500, PaddingTop 10 and PaddingBottom 20, Height is 470.
            get { return this.m_RectTransformRef.rect.height - (this.m_Config.PaddingTop + this.m_Config.PaddingBottom); }
        }
        
        public virtual float Width
        {
            get { return this.m_RectTransformRef.rect.width - (this.m_Config.PaddingLeft + this.m_Config.PaddingRight); }
        }
        
        public virtual Vector2 Center
        {
            // Unlike the other properties, Center ignores padding.
            get { return this.m_RectTransformRef.rect.center; }
        }

        public void Start()
        {
            this.IsReady = true;
            if (this.m_ReadyCallback != null)
                this.m_ReadyCallback();
        }
    }
}
