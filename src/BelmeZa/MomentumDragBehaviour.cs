/*
 * Moves the list directly with the pointer while dragging, remembering the last drag delta as
 * momentum. On release, it hands that momentum to a DampVector2, which LateUpdate advances each
 * frame, clamped through the config's IClampBehaviour, until the damping reports it has finished.
 * Reset, which runs when Enabled is set and when the container raises StopMovingRequested, drops
 * any pending momentum or glide.
 */
using BelmeZa.Extension.Dotnet;
using UnityEngine;
using UnityEngine.EventSystems;

namespace BelmeZa
{
    public class MomentumDragBehaviour : AbstractDragBehaviour
    {
        [Tooltip("The momentum velocity the list accumulates while dragging it.")]
        public  float m_MomentumVelocity = 10.0f;
        
        [Tooltip("The deceleration when the drag ends")]
        public  float m_Deceleration     = 500.0f;       
        
        protected const int   MAX_OUT_OF_BOUNDS_TOLERANCE = 100;
        protected const float MAGNITUDE_EPSILON           = 0.01f;
        protected IClampBehaviour m_ClampBehaviour;
        protected Vector2 m_Momentum;                             
        protected DampVector2 m_PositionDamping = null;


        private       Vector3 m_Translate;

        private bool m_Enabled;

        /// <summary>
        /// Every assignment, even of the same value, resets momentum and any glide in progress.
        /// </summary>
        public override bool Enabled
        {
            get { return m_Enabled; }
            set
            {
                m_Enabled = value;
                this.Reset();
            }
        }
        
        public override void Init(IVirtualScrollListConfig aConfig)
        {
            base.Init(aConfig);
            this.m_ClampBehaviour = this.m_Config.GetBehaviour<IClampBehaviour>();
            this.m_ItemContainer.StopMovingRequested += this.Reset;
        }

        protected void OnDestroy()
        {
            this.m_ClampBehaviour = null;
            base.OnDestroy();
        }

        #region PDrag

        protected override void OnDrag(PointerEventData aEventData)
        {
            if (!this.Enabled)
            {
                return;
            }
            
            if (!this.IsDragging)
            {
                // On the first drag event, any movement still running on the container is stopped
                // before dragging takes over.
                this.m_ItemContainer.StopMoving();
            }
            
            this.IsDragging = true;
            this.SetIsMoving_Internal(true);
            
            var     delta  = Vector2.Scale(aEventData.delta, this.m_Config.ScrollMultiplier);
                    delta  = Vector2.Scale(delta, this.m_Scroller.ScrollSpeedScaler);
            
            this.m_ScrollBehaviour.ScrollTo(true, this.m_ItemContainer.LocalPosition + (Vector3) delta);
            // The momentum uses the raw delta scaled only by ScrollSpeedScaler and
            // m_MomentumVelocity, not by ScrollMultiplier. It is overwritten on each event, so
            // only the last frame's drag counts.
            var     mdt    = Vector2.Scale(aEventData.delta, this.m_Scroller.ScrollSpeedScaler);
                    this.m_Momentum  =  new Vector2(mdt.x * this.m_MomentumVelocity, mdt.y * this.m_MomentumVelocity);
            
            base.OnDrag(aEventData);
        }

        protected override void OnEndDrag(PointerEventData aEventData)
        {
            this.IsDragging = false;
            
            // The same deceleration is used on both axes.
            var acc = new Vector2(this.m_Deceleration, this.m_Deceleration);
            this.m_PositionDamping = DampVector2.Start(
                this.m_Momentum, 
                acc, 
                Time.time, 
                this.m_ItemContainer.LocalPosition,
                (a) => (Vector2)this.m_ClampBehaviour.Clamp(a)
            );
            
            // A null damping means no glide is started, so the moving flag is cleared straight
            // away.
            if (this.m_PositionDamping == null)
            {
                this.SetIsMoving_Internal(false);
            }

            this.m_Momentum = Vector2.zero;
            
            base.OnEndDrag(aEventData);
        }
        
        
        #endregion PDrag

        public void LateUpdate()
        {
            if (this.m_PositionDamping.IsNullExt())
            {
                return;
            }

            Vector2 rNewVector;
            // The position computed on the finishing frame is still applied below, so the list
            // lands on the final value.
            if(this.m_PositionDamping.Update(Time.time, out rNewVector))
            {
                // animation is over
                this.m_PositionDamping = null;
                this.SetIsMoving_Internal(false);
            }

            this.m_Translate.x = rNewVector.x;
            this.m_Translate.y = rNewVector.y;
            // Keeps the container's current z, because the damping works only in 2D.
            this.m_Translate.z = this.m_ItemContainer.LocalPosition.z;
            this.m_ScrollBehaviour.ScrollTo(this.m_Translate);
        }

        protected void Reset()
        {
            this.m_Momentum = Vector2.zero;
            this.m_PositionDamping = null;
            this.SetIsMoving_Internal(false);
        }
    }
}
