// Stand-in for FGLib's UIScroll: a vertically scrolling area holding a list. Nothing is drawn.
using System;
using TouchScript.Gestures;
using UnityEngine;

namespace FGLib
{
	/// <summary>
	/// A scroll area of colliderSize around its object. The list goes under ScrollableObject; a
	/// flick moves it up or down by the stroke, within the content sizes, and the scroll ends
	/// with OnEndedDecelerateAction.
	/// </summary>
	public class UIScroll : MonoBehaviour
	{
		private Vector2 _colliderSize;
		private Vector2 _contentOffset;
		private float _contentSizeTop;
		private float _contentSizeBottom;
		private GameObject _scrollableObject;

		/// <summary>
		/// Raised when a scroll has come to rest.
		/// </summary>
		public event Action<UIScroll> OnEndedDecelerateAction;

		public Vector2 colliderSize
		{
			get { return _colliderSize; }
			set { _colliderSize = value; }
		}

		/// <summary>
		/// How far the list has scrolled; y grows as the list moves up.
		/// </summary>
		public Vector2 contentOffset
		{
			get { return _contentOffset; }
			private set
			{
				_contentOffset = value;
				if (_scrollableObject != null)
					_scrollableObject.transform.localPosition = new Vector3(0f, value.y, 0f);
			}
		}

		/// <summary>
		/// Extent of the list above the scroll's origin.
		/// </summary>
		public float contentSizeBottom
		{
			get { return _contentSizeBottom; }
			set { _contentSizeBottom = value; }
		}

		/// <summary>
		/// Extent of the list below the scroll's origin: the list scrolls up until its end reaches
		/// the bottom edge of the area.
		/// </summary>
		public float contentSizeTop
		{
			get { return _contentSizeTop; }
			set { _contentSizeTop = value; }
		}

		public GameObject ScrollableObject
		{
			get { return _scrollableObject; }
		}

		/// <summary>
		/// Makes the scrolled child, the touch area and its flick, once.
		/// </summary>
		public void LoadIfNeed()
		{
			if (_scrollableObject != null)
				return;

			_scrollableObject = new GameObject("ScrollableObject");
			_scrollableObject.transform.parent = transform;
			_scrollableObject.transform.localPosition = new Vector3(0f, _contentOffset.y, 0f);

			gameObject.AddComponent<BoxCollider2D>().size = _colliderSize;
			FlickGesture flick = gameObject.AddComponent<FlickGesture>();
			flick.StateChanged += (sender, e) =>
			{
				if (e.State != Gesture.GestureState.Ended)
					return;
				float max = Math.Max(0f, _contentSizeTop - _colliderSize.y * 0.5f);
				contentOffset = new Vector2(_contentOffset.x, Math.Min(max, Math.Max(0f, _contentOffset.y + flick.ScreenFlickVector.y)));
				if (OnEndedDecelerateAction != null)
					OnEndedDecelerateAction(this);
			};
		}
	}
}
