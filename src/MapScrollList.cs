/*
 * Shows a vertical list of full-height pages. RegistEvent wires the callbacks and caches the
 * content and one page's size, and it has to run before IniteDate. IniteDate sets the stacking
 * direction, sizes the content for the page count and starts LoadMap, which destroys old pages and
 * creates new ones through the factory callback, one per frame. Drag begin and end compare pointer
 * heights, and a drag that ends near the matching edge is reported through the end-scroll
 * callback.
 */
using System.Collections.Generic;
using System.Collections;
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using calmefen;
using UnityEngine.SocialPlatforms;

[RequireComponent(typeof(ScrollRect),typeof(Image))]
public class MapScrollList : MonoBehaviour, IEndDragHandler,IBeginDragHandler {

		/// <summary>
		/// Direction of the last finished drag, used once by ChangePos and then reset.
		/// </summary>
		private enum State{
			None,
			Positive,
			Negative
		}


		private Func<int,GameObject> _coloObjHandeler;
		private List<GameObject> _mapObjList = new List< UnityEngine.GameObject >();

		private List<float> _pages = new List<float>();
		private int _maxItem;
		private float _itemHeight;
		private float _itemWeight;
		private RectTransform _content;
		private ScrollRect _scroll;
		private Action<Transform,int> _refshItemHandeler;
		private Action<bool> _endScrollHandeler;
		private Action _loadMapComplete;

		private State _stae;
		private float _pre;

		private bool IsPovirt{
			get {
				// True when the pivot is bottom-left, meaning pages stack upward.
				return _content.pivot == Vector2.zero;
			}
		}

		public void RegistEvent(Action<bool> endScroll_,
			Func<int,GameObject> colonPageObjEvent_,
			Action<Transform,int> _refshItem,
			Action loadMapComplete_)
		{
			this._endScrollHandeler = endScroll_;
			this._coloObjHandeler = colonPageObjEvent_;
			this._refshItemHandeler = _refshItem;
			this._loadMapComplete = loadMapComplete_;

			_content = transform.GetChild(0).GetComponent<RectTransform>();
			_scroll = this.transform.GetComponent<ScrollRect>();
			_scroll.content = _content;
			//关闭弹性组建
			_scroll.movementType = ScrollRect.MovementType.Clamped;
			_scroll.horizontal = false;

			// Page size is read from the content rect here, so the content must be one page in
			// size at registration.
			_itemHeight = _content.rect.height;
			_itemWeight = _content.rect.width;
		}

		public void IniteDate(int maxItem_, bool _positive = true)
		{
			_maxItem = maxItem_;
			// Positive puts the pivot bottom-left so pages grow upward; otherwise it is top-left
			// and pages grow downward.
			Vector2 pivot_ = _positive ? Vector2.zero : new Vector2(0,1);
			_content.pivot = pivot_;
			_content.anchorMax =pivot_;
			_content.anchorMin = pivot_;

			_scroll.enabled = false;

			_stae = State.None;
			// The coroutine runs up to its first yield right away, and the content size below is
			// then set while the pages are still loading one per frame.
			// Started by name so a load still running from an earlier call can be stopped first.
			StopCoroutine( "LoadMap" );
			StartCoroutine( "LoadMap" );
			_content.anchoredPosition = Vector2.zero;
			_content.sizeDelta = new Vector2(_content.rect.width, _itemHeight * _maxItem);
			_scroll.enabled = true;

			_pages.Clear ();
			for (int i = 0; i < _maxItem; i++) {
				// Each page gets an evenly spaced normalized scroll stop; for 5 pages these are 0,
				// 0.25, 0.5, 0.75 and 1. A single page stops at 0.
				_pages.Add (_maxItem > 1 ? i / ((float)(_maxItem - 1)) : 0f);
			}
		}

		public void ShowCurPage(int index_)
		{
			// Pages are 1-based and clamped; page 3 of 5 scrolls to 0.5.
			index_ = Mathf.Clamp (index_ - 1, 0, _pages.Count - 1);
			_scroll.verticalNormalizedPosition = _pages[index_];
		}

		private IEnumerator LoadMap()
		{
			Vector2 _pivot = _content.pivot;
			bool _upward = _pivot == Vector2.zero;
			// Old pages are removed from the end, one per frame.
			int _Num = _mapObjList.Count;
			while (_Num > 0) {
				GameObject _oldPage = _mapObjList[ --_Num ];
				_mapObjList.Remove(_oldPage);
				DestroyImmediate( _oldPage );
				yield return new WaitForEndOfFrame();
			}

			yield return new WaitForEndOfFrame();
			for (var i = 1; i <= _maxItem; i++) {
				GameObject o = _coloObjHandeler( i - 1);
				o.transform.SetParent( _content );
				o.transform.localScale = Vector3.one;
				// Upward, page i sits at (i - 1) × height, so with a height of 1000 page 3 is at
				// 2000. Downward, page i sits at -(max - i) × height, so the last page is at 0.
				Vector3 _Pos = new Vector3(0.0f, ( _upward ? (i - 1) : -(_maxItem - i))  * _itemHeight, _content.transform.localPosition.z );

				RectTransform _Rt = o.transform.GetComponent<RectTransform>();
				_Rt.pivot = _pivot;
				_Rt.anchorMin = _pivot;
				_Rt.anchorMax = _pivot;

				o.transform.localPosition = _Pos;
				_Rt.sizeDelta = new Vector2(_itemWeight,_itemHeight);
						
				o.SetActive( true );	
				_mapObjList.Add( o );

				// The factory gets a 0-based index and the refresh callback gets a 1-based one.
				if( _refshItemHandeler != null )
				{
					_refshItemHandeler(o.transform,i);
				}

				yield return new WaitForEndOfFrame();
			}

			if( _loadMapComplete != null )
			{
				_loadMapComplete();
			}
		}


		private void ChangePos()
		{
			if (_stae == State.None) {
				return;
			}

			switch( _stae )
			{
			case State.Positive:
				// A drag with the pointer moving down reports true once the position is at 0.99 or
				// more. A drag moving up reports false at 0.1 or less.
				if( _scroll.verticalNormalizedPosition >= 0.99f && _endScrollHandeler != null )
				{
					_endScrollHandeler( true );
				}
				break;
			case State.Negative:
				if( _scroll.verticalNormalizedPosition <= 0.1f && _endScrollHandeler != null )
				{
					_endScrollHandeler( false );
				}
				break;
			}

			_stae = State.None;

		}

		public void OnEndDrag (PointerEventData eventData)
		{
			float pos_ = eventData.position.y;

			// A drag that ends at its starting height keeps the state None, so nothing is
			// reported.
			if (_pre != pos_) {
				_stae = pos_ > _pre ? State.Negative : State.Positive;
			}

			ChangePos ();
		}

		public void OnBeginDrag (PointerEventData eventData)
		{
			_stae = State.None;
			_pre = eventData.position.y;
		}
}
