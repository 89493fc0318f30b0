/*
 * A sprite button drawn with a sliced sprite whose size fits its text. LoadSprite replaces the
 * base sprite with a centre-anchored tk2dSlicedSprite and then sizes it: height from the sprite
 * bounds, width from the estimated text width plus the left and right borders. Pressing scales the
 * whole object by ScaleFactor and releasing restores unit scale.
 */
using Alpha;
using UnityEngine;

[AddComponentMenu("K HUD/KResizableButton")]
    public class KResizableButton : KSpriteButton
    {
        /// <summary>
        /// Width and Height are overwritten by UpdateSize when the sprite loads.
        /// </summary>
        public float Width;
        public float Height;
        public KResizableButton() : base()
    {
        }

        #region Sprite Borders Definitions

        /// <summary>
        /// The border properties cast the sprite to a sliced sprite, so they need LoadSprite to
        /// have run.
        /// </summary>
        public float BorderBottom
        {
            get { return (_sprite as tk2dSlicedSprite).borderBottom; }
            set { (_sprite as tk2dSlicedSprite).borderBottom = value; }
        }

        public float BorderTop
        {
            get { return (_sprite as tk2dSlicedSprite).borderTop; }
            set { (_sprite as tk2dSlicedSprite).borderTop = value; }
        }

        public float BorderLeft
        {
            get { return (_sprite as tk2dSlicedSprite).borderLeft; }
            set { (_sprite as tk2dSlicedSprite).borderLeft = value; }
        }

        public float BorderRight
        {
            get { return (_sprite as tk2dSlicedSprite).borderRight; }
            set { (_sprite as tk2dSlicedSprite).borderRight = value; }
        }
        #endregion

        protected override void LoadSprite()
        {
            _data = Resources.Load(CollectionPath, typeof(tk2dSpriteCollectionData)) as tk2dSpriteCollectionData;

            _sprite = gameObject.AddComponent<tk2dSlicedSprite>();
            _sprite.SetSprite(_data, NormalSpritePath);

            _sprite.SortingOrder = this.SortingOrder;
            (_sprite as tk2dSlicedSprite).anchor = tk2dBaseSprite.Anchor.MiddleCenter;
            UpdateSize();
        }

        /// <summary>
        /// Declared without override, so code holding this button as a base type reads the sprite
        /// bounds rather than Width and Height.
        /// </summary>
        public Vector3 Size
        {
            get
            {
                return new Vector3(Width, Height, 0);
            }
        }

        private void UpdateSize()
        {
            #region Text update and dimensions
            // Both sizes are scaled by PixelsPerMeter into the sliced sprite's dimensions, and the
            // borders are multiplied by the sprite's bound width. With text 2 wide, borders of 0.1
            // and 0.1, bounds 1 wide and 100 pixels per metre, Width is (2 + 0.2 × 1) × 100 = 220.
            Height = _sprite.GetBounds().size.y * SceneController.Instance.PixelsPerMeter;
            Width = (_textMesh.GetEstimatedMeshBoundsForString(this.Text).size.x + (BorderLeft + BorderRight) * _sprite.GetBounds().size.x) * SceneController.Instance.PixelsPerMeter;
            (_sprite as tk2dSlicedSprite).dimensions = new Vector2(Width, Height);
            #endregion
        }

        protected override void OnPress()
        {
            base.OnPress();

            // The scale is applied to the whole object, text included, after the base press
            // handling.
            this.gameObject.transform.localScale = new Vector3(ScaleFactor, ScaleFactor, ScaleFactor);
        }

        protected override void OnUnpress()
        {
            base.OnUnpress();
            this.gameObject.transform.localScale = new Vector3(1, 1, 1);
        }

        public override Color Color
        {
            get
            {
                if (!_isLoaded)
                    Load();
                return _sprite.color;
            }
            set
            {
                if (!_isLoaded)
                    Load();

                _sprite.color = value;

                // Only the alpha of the new colour reaches the text.
                if (_textMesh != null)
                    _textMesh.color = new Color(_textMesh.color.r, _textMesh.color.g, _textMesh.color.b, value.a);
            }
        }
    }
