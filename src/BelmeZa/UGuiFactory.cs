/*
 * Builds uGUI hierarchies in code: overlay canvases, images, labelled buttons, labels, scroll
 * views with scrollbars, input fields and toggles. Each is made of new GameObjects parented under
 * a given transform and is returned as its main component. Composite builders reuse the simpler
 * ones: CreateButtonWithLabel and CreateInputField call CreateLabel, while CreateScrollView calls
 * CreateScrollerMask and CreateScrollbar and then takes the content as the viewport's first child.
 * Child rects are mostly stretched to fixed fractions of their parent with zero offsets, the
 * pattern that SnapToAnchorBounds packages. Several builders move their objects into the UI layer
 * through SetLayerOnChildrenExt.
 */
using BelmeZa.Extension.Unity;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;


namespace BelmeZa
{
    /// <summary>
    /// Generated graphical elements
    /// </summary>
    public class UGuiFactory
    {
        #region CreateBaseCanvas
        /// <summary>
        /// Create a base canvas.
        /// </summary>
        public static GameObject CreateBaseCanvas(string aCanvasName, int aSortOrder)
        {
            GameObject lCanvasGameObject = new GameObject(aCanvasName);

            // The Canvas sits on a child named "Canvas" under a plain root, and the root is what
            // gets returned, so callers reach the Canvas through that child; the CanvasScaler and
            // GraphicRaycaster keep their default settings.
            GameObject lBaseCanvas = new GameObject("Canvas", typeof(Canvas), typeof(CanvasScaler), typeof(GraphicRaycaster));
            lBaseCanvas.transform.SetParent(lCanvasGameObject.transform);

            Canvas lCanvasComponent = lBaseCanvas.GetComponent<Canvas>();
            lCanvasComponent.renderMode = RenderMode.ScreenSpaceOverlay;
            // In ScreenSpaceOverlay mode, canvases with a higher sortingOrder draw on top of those
            // with a lower one.
            lCanvasComponent.sortingOrder = aSortOrder;
            // mettre forcement le mask dans le layer UI car sinon le gameObject ne sera pas affiché
            lCanvasGameObject.SetLayerOnChildrenExt(LayerMask.NameToLayer("UI"), true);

            return lCanvasGameObject;
        }

        #endregion

        #region CreateGuide

        /// <summary>
        /// Create guide
        /// </summary>
        public static RectTransform CreateGuide(string aGuideName, Transform aParent)
        {
            //Création du panel parent
            GameObject lScrollerMaskGameObject = new GameObject(aGuideName);
            // An explicit RectTransform is added because nothing else on this object requires one;
            // SetParent keeps the world position, so the guide is not snapped or stretched to its
            // parent.
            RectTransform lScrollMaskTransform = lScrollerMaskGameObject.AddComponent<RectTransform>();
            lScrollMaskTransform.SetParent(aParent);

            return lScrollMaskTransform;

        }
        #endregion

        #region CreateImage2D
        public static Image CreateImage2D(string aObjectName, Transform aParent, Sprite aSprite, Material aMaterial)
        {
            GameObject lImageGameObject = new GameObject(aObjectName);
            // Here the layer is set while the object has no children and no parent yet.
            lImageGameObject.SetLayerOnChildrenExt(LayerMask.NameToLayer("UI"), true);
            lImageGameObject.transform.SetParent(aParent);
            Image lImage = lImageGameObject.AddComponent<Image>();
            lImage.sprite = aSprite;
            lImage.material = aMaterial; 
            return lImage;
        }

        public static SimpleDraggable CreateSimpleDraggable(string aObjectName, Transform aParent, Sprite aSprite, Material aMaterial)
        {
            GameObject lImageGameObject = new GameObject(aObjectName);
            lImageGameObject.SetLayerOnChildrenExt(LayerMask.NameToLayer("UI"), true);
            lImageGameObject.transform.SetParent(aParent);
            // SimpleDraggable derives from Image, so it gets a RectTransform and takes the sprite
            // and material the same way CreateImage2D does; callers assign
            // m_OnDeltaPositionChanged to receive drag deltas.
            SimpleDraggable lImage = lImageGameObject.AddComponent<SimpleDraggable>();
            lImage.sprite = aSprite;
            lImage.material = aMaterial; 
            return lImage;
        }

        #endregion

        #region CreateButtonWithLabel
       
        /// <summary>
        /// Crée un bouton avec un label enfant à l'intérieur
        /// </summary>
        public static Button CreateButtonWithLabel(string aButtonName, string aLabelText, int aFontSize, Transform aParent, Sprite aSprite, Material aMaterial)
        {
            //Création du presenter
            GameObject lButtonGameObject = new GameObject(aButtonName);
            lButtonGameObject.SetLayerOnChildrenExt(LayerMask.NameToLayer("UI"), true);

            Button lButtonComponent = lButtonGameObject.AddComponent<Button>();
            Image lButtonImageComponent = lButtonGameObject.AddComponent<Image>();
            // Binding targetGraphic lets the button tint this background image for its normal,
            // highlighted and pressed states.
            lButtonComponent.targetGraphic = lButtonImageComponent;

            lButtonImageComponent.sprite = aSprite;
            lButtonImageComponent.material = aMaterial;

            RectTransform lTransform = CreateLabel("ButtonLabel", aLabelText, aFontSize, lButtonComponent.transform).rectTransform;// l'enfant à la même largeur que le parent
            lTransform.anchorMin = new Vector2(0, 0);
            lTransform.anchorMax = new Vector2(1, 1);
            lTransform.offsetMin = Vector2.zero;
            lTransform.offsetMax = Vector2.zero;
            // The button is parented only after its label is attached, and SetParent keeps its
            // world position.
            lButtonGameObject.transform.SetParent(aParent);
        
            return lButtonComponent;
        }
        #endregion

        #region CreateLabel

        /// <summary>
        /// Crée un label avec un texte centré. 
        /// </summary>
        public static Text CreateLabel(string aLabelName, string aLabelText, int aFontSize, Transform aParent)
        {
            GameObject lLabelGameObject = new GameObject(aLabelName);
            lLabelGameObject.SetLayerOnChildrenExt(LayerMask.NameToLayer("UI"), true);

            Text lLabel = lLabelGameObject.AddComponent<Text>();
            lLabelGameObject.transform.SetParent(aParent);
            // pour recharger la police
            lLabel.font = Resources.GetBuiltinResource(typeof(Font), "Arial.ttf") as Font;
            lLabel.fontSize = aFontSize;
            lLabel.color = Color.black;
            lLabel.alignment = TextAnchor.MiddleCenter;
            lLabel.text = aLabelText;
            // With best fit on, the text is resized to fit its rect, so its visible size depends
            // on the rect the caller gives the label.
            lLabel.resizeTextForBestFit = true;

            return lLabel;
        }

        #endregion

        public static ScrollRect CreateScrollView(string aScrollViewName, Sprite aSprite, Material aMaterial, Transform aParent, bool aIsHorizontal = true, bool aIsVertical = true)
        {
            GameObject lScrollViewGameObject = new GameObject(aScrollViewName);
            // A ScrollRect requires a RectTransform, so adding it turns this object's Transform
            // into one.
            lScrollViewGameObject.transform.SetParent(aParent);
            // Création de la scroller  
            ScrollRect lScrollView = lScrollViewGameObject.AddComponent<ScrollRect>();
            // Création du mask paintable, l'image est ignorée par le mask mais on peut  lui appliquer un shader
            lScrollView.viewport = CreateScrollerMask(aSprite, aMaterial, lScrollViewGameObject.transform);
            // This relies on CreateScrollerMask adding Content as the viewport's first and only
            // child.
            lScrollView.content = lScrollView.viewport.GetChild(0).GetComponent<RectTransform>();

            lScrollView.horizontal = aIsHorizontal;
            if (aIsHorizontal)
            {
                // Création du slider horizontal
                lScrollView.horizontalScrollbar = CreateScrollbar("ScrollbarHorizontal", aSprite, aMaterial, Scrollbar.Direction.LeftToRight, lScrollViewGameObject.transform);
                lScrollView.horizontalScrollbarVisibility = ScrollRect.ScrollbarVisibility.AutoHide;

                RectTransform lScrollerHorizontalTransform = lScrollView.horizontalScrollbar.GetComponent<RectTransform>();
                lScrollerHorizontalTransform.anchorMin = new Vector2(0, 0);
                // The horizontal bar spans the full width and the bottom 5% of the scroll view's
                // height, so a 400 px tall view gets a 20 px bar.
                lScrollerHorizontalTransform.anchorMax = new Vector2(1, 0.05f);
                lScrollerHorizontalTransform.offsetMin = Vector2.zero;
                lScrollerHorizontalTransform.offsetMax = Vector2.zero;
            }

            lScrollView.vertical = aIsVertical;
            if (aIsVertical)
            {
                // Création du slider vertical
                lScrollView.verticalScrollbar = CreateScrollbar("ScrollbarVertical", aSprite, aMaterial, Scrollbar.Direction.BottomToTop, lScrollViewGameObject.transform);
                lScrollView.verticalScrollbarVisibility = ScrollRect.ScrollbarVisibility.AutoHide;

                RectTransform lScrollerVerticalTransform = lScrollView.verticalScrollbar.GetComponent<RectTransform>();
                // The vertical bar covers the right 5% of the width at full height, so when both
                // bars exist they overlap in the lower-right corner.
                lScrollerVerticalTransform.anchorMin = new Vector2(0.95f, 0);
                lScrollerVerticalTransform.anchorMax = new Vector2(1, 1f);
                lScrollerVerticalTransform.offsetMin = Vector2.zero;
                lScrollerVerticalTransform.offsetMax = Vector2.zero;
            }
            // mettre forcement le mask dans le layer UI car sinon le gameObject ne sera pas affiché
            lScrollViewGameObject.SetLayerOnChildrenExt(LayerMask.NameToLayer("UI"), true);
        
            return lScrollView;
        }

        /// <summary>
        /// Création du scroller mask. Il prend la taille du parent.
        /// </summary>
        private static RectTransform CreateScrollerMask(Sprite aSprite, Material aMaterial, Transform aParent)
        {
            //Création du panel parent
            GameObject lScrollerMaskGameObject = new GameObject("Viewport");
            Image lScrollerMaskImage = lScrollerMaskGameObject.AddComponent<Image>();
            lScrollerMaskImage.material = aMaterial;
            lScrollerMaskImage.sprite = aSprite;
            // The grey viewport image fills the scroll view through stretched anchors and zero
            // offsets, and the Mask added below clips the children to this image's area.
            lScrollerMaskImage.color = new Color(0.3f, 0.3f, 0.3f, 1f);

            // AddComponent<Image> has already replaced the Transform with a RectTransform, so this
            // lookup finds one.
            RectTransform lScrollMaskTransform = lScrollerMaskGameObject.GetComponent<RectTransform>();
            lScrollMaskTransform.SetParent(aParent);
            lScrollMaskTransform.anchorMin = new Vector2(0, 0);
            lScrollMaskTransform.anchorMax = new Vector2(1, 1);
            lScrollMaskTransform.offsetMin = Vector2.zero;
            lScrollMaskTransform.offsetMax = Vector2.zero;

            lScrollerMaskGameObject.AddComponent<Mask>();

            //Création du contenu parent. Il prend la largeur du parent et revient en haut du scroller.
            GameObject lContentGameObject = new GameObject("Content");
            RectTransform lContentTransform = lContentGameObject.AddComponent<RectTransform>();
            lContentTransform.SetParent(lScrollMaskTransform);
            lContentTransform.anchorMin = new Vector2(0, 1);
            lContentTransform.anchorMax = new Vector2(1, 1);
            lContentTransform.offsetMin = Vector2.zero;
            lContentTransform.offsetMax = Vector2.zero;
            // Content spans the viewport's width, is anchored to its top edge and starts with zero
            // height; the top-centre pivot makes it extend downward from that edge when its height
            // grows.
            lContentTransform.pivot = new Vector2(0.5f, 1f);

            return lScrollMaskTransform;
        }

        /// <summary>
        /// Crée un scroller
        /// </summary>
        public static Scrollbar CreateScrollbar(string aScrollbarName, Sprite aSprite, Material aMaterial, Scrollbar.Direction aDirection, Transform aParent)
        {
            GameObject lScrollbarGameObject = new GameObject(aScrollbarName);
            // The scrollbar's own rect keeps its default size here; CreateScrollView stretches it
            // afterwards.
            lScrollbarGameObject.transform.SetParent(aParent);

            Image lScrollbarImage = lScrollbarGameObject.AddComponent<Image>();
            lScrollbarImage.sprite = aSprite;
            lScrollbarImage.material = aMaterial;
            lScrollbarImage.color = new Color(0.5f, 0.5f, 0.5f, 1f);
            
            Scrollbar lScrollBar = lScrollbarGameObject.AddComponent<Scrollbar>();
            lScrollBar.direction = aDirection;

            GameObject lSlidingAreaGameObject = new GameObject("SlidingArea");
            RectTransform lSlidingAreaGameObjectImage = lSlidingAreaGameObject.AddComponent<RectTransform>();
            lSlidingAreaGameObjectImage.SetParent(lScrollbarGameObject.transform);
            lSlidingAreaGameObjectImage.anchorMin = new Vector2(0, 0);
            lSlidingAreaGameObjectImage.anchorMax = new Vector2(1, 1);
            lSlidingAreaGameObjectImage.offsetMin = Vector2.zero;
            lSlidingAreaGameObjectImage.offsetMax = Vector2.zero;

            // The handle reuses the scrollbar's name and sits inside SlidingArea; its full-stretch
            // anchors are only a starting value, because the Scrollbar rewrites the anchors of
            // handleRect from its value and size.
            GameObject lHandleGameObject = new GameObject(aScrollbarName);
            Image lHandleGameObjectImage = lHandleGameObject.AddComponent<Image>();
            lHandleGameObjectImage.material = aMaterial;
            
            RectTransform lHandleGameObjectImageTransform = lHandleGameObject.GetComponent<RectTransform>();
            lHandleGameObjectImageTransform.SetParent(lSlidingAreaGameObjectImage);
            lHandleGameObjectImageTransform.anchorMin = new Vector2(0, 0);
            lHandleGameObjectImageTransform.anchorMax = new Vector2(1, 1);
            lHandleGameObjectImageTransform.offsetMin = Vector2.zero;
            lHandleGameObjectImageTransform.offsetMax = Vector2.zero;
                    
            lHandleGameObjectImage.sprite = aSprite;

            // targetGraphic is the handle, so colour transitions apply to the handle rather than
            // to the track.
            lScrollBar.targetGraphic = lHandleGameObjectImage;
            lScrollBar.handleRect = lHandleGameObjectImageTransform;

            // mettre forcement le scroll dans le layer UI car sinon le gameObject ne sera pas affiché
            lScrollbarGameObject.SetLayerOnChildrenExt(LayerMask.NameToLayer("UI"), true);

            return lScrollBar;
        }
        #region CreateInputField

        /// <summary>
        /// Création d'un inputField
        /// http://docs.unity3d.com/ScriptReference/UI.InputField.html
        /// </summary>
        public static InputField CreateInputField(string aInputFieldName, int aFontSize, Sprite aSprite, Material aMaterial, Transform aParent)
        {
            GameObject lInputField = new GameObject(aInputFieldName);
            lInputField.transform.SetParent(aParent);
            InputField lInputFieldComponent = lInputField.AddComponent<InputField>();

            Image lInputFieldBackground = lInputField.AddComponent<Image>();
            lInputFieldBackground.material = aMaterial;
            lInputFieldBackground.sprite = aSprite;

            // The placeholder is created before the text label, so it is the earlier sibling and
            // draws underneath; both come from CreateLabel, so both are black, centred and
            // best-fit.
            Text lInputFieldPlaceHolder = CreateLabel("Placeholder", "Enter value...", aFontSize, lInputField.transform);
            lInputFieldPlaceHolder.supportRichText = false;
            RectTransform lInputFieldPlaceHolderTransform = lInputFieldPlaceHolder.GetComponent<RectTransform>();
            // A 1% inset on each side keeps the glyphs off the background's edges; a 200x40 field
            // leaves a 196x39.2 area for the text.
            lInputFieldPlaceHolderTransform.anchorMin = new Vector2(0.01f, 0.01f);
            lInputFieldPlaceHolderTransform.anchorMax = new Vector2(0.99f, 0.99f);
            lInputFieldPlaceHolderTransform.offsetMin = Vector2.zero;
            lInputFieldPlaceHolderTransform.offsetMax = Vector2.zero;

            Text lInputFieldTexteComponent = CreateLabel("Text", "", aFontSize, lInputField.transform);
            // Rich text is off, so typed characters such as angle brackets show as entered instead
            // of being parsed as markup.
            lInputFieldTexteComponent.supportRichText = false;
            RectTransform lInputFieldTexteComponentTransform = lInputFieldTexteComponent.GetComponent<RectTransform>();
            lInputFieldTexteComponentTransform.anchorMin = new Vector2(0.01f, 0.01f);
            lInputFieldTexteComponentTransform.anchorMax = new Vector2(0.99f, 0.99f);
            lInputFieldTexteComponentTransform.offsetMin = Vector2.zero;
            lInputFieldTexteComponentTransform.offsetMax = Vector2.zero;

            lInputFieldComponent.targetGraphic = lInputFieldBackground;
            lInputFieldComponent.textComponent = lInputFieldTexteComponent;
            // The InputField shows the placeholder while its text is empty and writes typed text
            // into textComponent.
            lInputFieldComponent.placeholder = lInputFieldPlaceHolder;

            return lInputFieldComponent;
        }

        #endregion

        #region CreateToggle

        /// <summary>
        /// Création d'un toggle.
        /// </summary>
        /// <remarks>
        /// http://docs.unity3d.com/ScriptReference/UI.Toggle.html
        /// </remarks>
        public static Toggle CreateToggle(string aToggleName, Sprite aSprite, Material aMaterial, Transform aParent)
        {
            GameObject lToggle = new GameObject(aToggleName);
            lToggle.transform.SetParent(aParent);
            // The Toggle and its background Image sit on separate objects; the Image lives on a
            // Background child that fills the toggle.
            Toggle lToggleComponent = lToggle.AddComponent<Toggle>();
            
            GameObject lToggleBackgroud = new GameObject("Background");
            Image lToggleBackgroudImage = lToggleBackgroud.AddComponent<Image>();
            lToggleBackgroudImage.material = aMaterial;

            RectTransform lToggleBackgroudTransform = lToggleBackgroudImage.GetComponent<RectTransform>();
            lToggleBackgroudTransform.SetParent(lToggle.transform);
            lToggleBackgroudTransform.anchorMin = new Vector2(0f, 0f);
            lToggleBackgroudTransform.anchorMax = new Vector2(1f, 1f);
            lToggleBackgroudTransform.offsetMin = Vector2.zero;
            lToggleBackgroudTransform.offsetMax = Vector2.zero;

            lToggleBackgroudImage.sprite = aSprite;

            GameObject lToggleMarkGameObject = new GameObject("CheckMark");
            Image lMarkImage = lToggleMarkGameObject.AddComponent<Image>();
            lMarkImage.material = aMaterial;

            RectTransform lToggleMarkTransform = lMarkImage.GetComponent<RectTransform>();
            // The check mark is a child of Background, inset to the middle 60% of it, so a 30 px
            // background gives an 18 px mark.
            lToggleMarkTransform.SetParent(lToggleBackgroudTransform);
            lToggleMarkTransform.anchorMin = new Vector2(0.2f, 0.2f);
            lToggleMarkTransform.anchorMax = new Vector2(0.8f, 0.8f);
            lToggleMarkTransform.offsetMin = Vector2.zero;
            lToggleMarkTransform.offsetMax = Vector2.zero;

            lMarkImage.sprite = aSprite;
            lMarkImage.color = Color.black;

            lToggleComponent.targetGraphic = lToggleBackgroudImage;
            // The Toggle shows or hides graphic according to isOn, while targetGraphic receives
            // the colour transitions.
            lToggleComponent.graphic = lMarkImage;

            return lToggleComponent;
        }

        #endregion

        /// <summary>
        /// Makes the rect exactly equal to the anchor box inside its parent by zeroing the offsets;
        /// for example, (0, 0) to (1, 0.05) gives a full-width strip along the bottom 5%, the same
        /// layout CreateScrollView builds by hand.
        /// </summary>
        public static void SnapToAnchorBounds(RectTransform aTransform, Vector2 aAnchorMin, Vector2 aAnchorMax)
        {
            aTransform.anchorMin = aAnchorMin;
            aTransform.anchorMax = aAnchorMax;
            aTransform.offsetMin = Vector2.zero;
            aTransform.offsetMax = Vector2.zero;
        }
    
        /// <summary>
        /// UI draggable simple
        /// </summary>
        public class SimpleDraggable : Image, IBeginDragHandler, IDragHandler
        {
            /// <summary>
            /// delta vector
            /// </summary>
            public System.Action<Vector2> m_OnDeltaPositionChanged;

            /// <summary>
            /// Previous position.
            /// </summary>
            private Vector2 m_PreviousPosition;

            /// <summary>
            /// begin
            /// </summary>
            public void OnBeginDrag(PointerEventData aEventData)
            {
                // The start position seeds the first delta, so the first OnDrag reports movement
                // since the drag began.
                this.m_PreviousPosition = aEventData.position;
            }

            /// <summary>
            /// Drag.
            /// </summary>
            public void OnDrag(PointerEventData aEventData)
            {
                // The delta is previous minus current, the opposite of the pointer's motion:
                // moving from (100, 50) to (110, 50) reports (-10, 0). With no subscriber nothing
                // is reported, but the position is still tracked.
                if (this.m_OnDeltaPositionChanged != null)
                    this.m_OnDeltaPositionChanged(this.m_PreviousPosition - aEventData.position);

                this.m_PreviousPosition = aEventData.position;
            }
        }
    }
}
