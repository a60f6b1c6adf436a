/*
 * Turns a horizontal ScrollRect into a paged view. Start sizes each child of the content to the
 * control, spaces the children PageStep apart, and records the content's local position for each
 * page in _positions. Update eases the content toward _lerp_target while _lerp is set, and keeps
 * the pagination toggles and the next/prev arrows in step with the page. Buttons, GoToScreen and
 * the drag handlers all pick their target from _positions; a short, quick drag turns one page, and
 * any other drag snaps to the nearest page. Page moves set the "BigMapBtnClick" pref and play
 * sounds through SoundManager.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace UnityEngine.UI.Extensions
{
    [RequireComponent(typeof(ScrollRect))]
    public class ScrollViewOption : MonoBehaviour, IBeginDragHandler, IEndDragHandler, IDragHandler
    {
        private Transform _screensContainer;
        private bool _fastSwipeTimer = false;
        /// <summary>
        /// Counts Update frames since a drag began; a drag that ends within _fastSwipeTarget (30)
        /// frames can count as a fast swipe.
        /// </summary>
        private int _fastSwipeCounter = 0;
        private int _screens = 1;
        /// <summary>
        /// Content local position for each page, indexed by page number and filled by
        /// DistributePages.
        /// </summary>
        private List<Vector3> _positions;
        private ScrollRect _scroll_rect;
        /// <summary>
        /// Where Update moves the content while _lerp is true.
        /// </summary>
        private Vector3 _lerp_target;
        private bool _lerp;
        private int _fastSwipeTarget = 30;

        [Tooltip("The gameobject that contains toggles which suggest pagination. (optional)")]
        public GameObject Pagination;

        [Tooltip("Button to go to the next page. (optional)")]
        public GameObject NextButton;

        [Tooltip("Button to go to the previous page. (optional)")]
        public GameObject PrevButton;

        [Tooltip("The currently active page")]
        [SerializeField]
        private int _currentScreen;

        [Tooltip("The screen / page to start the control on")]
        public int StartingScreen;

        [Tooltip("The distance between two pages, by default 3 times the height of the control")]
        public int PageStep;

        [Tooltip("Transition speed between pages. (optional)")]
        public float transitionSpeed = 7.5f;

        public int CurrentPage
        {
            get { return _currentScreen; }
        }

		private void OnEnable()
		{
			if (Singleton<DataBase>.GetInstance.bigMapZoneNum != 0)
			{
				StartingScreen = 2;
			}
			else
			{
				StartingScreen = 1;
			}
			// StartingScreen is 1-based, so a nonzero bigMapZoneNum gives _currentScreen 1 and
			// zero gives 0.
			_currentScreen = StartingScreen - 1;
			_scroll_rect = gameObject.GetComponent<ScrollRect>();
			// The content is put on the starting page on every enable. Before Start has laid the
			// pages out there is one page, so the first enable puts it at the left end.
			_scroll_rect.horizontalNormalizedPosition = _screens > 1 ? (float)_currentScreen / (_screens - 1) : 0;
			ChangeBulletsInfo(_currentScreen);
		}

        // Use this for initialization
        void Start()
        {
			// Start repeats the same page choice as OnEnable before laying the pages out.
			if (Singleton<DataBase>.GetInstance.bigMapZoneNum != 0)
			{
				StartingScreen = 2;
			}
			else
			{
				StartingScreen = 1;
			}
            _scroll_rect = gameObject.GetComponent<ScrollRect>();

            if (_scroll_rect.horizontalScrollbar || _scroll_rect.verticalScrollbar)
            {
                Debug.LogWarning("Warning, using scrollbors with the Scroll Snap controls is not advised as it causes unpredictable results");
            }
            _screensContainer = _scroll_rect.content;

            if (PageStep == 0)
            {
                // For example, an 800-wide control gives a PageStep of 2400.
                PageStep = (int)GetComponent<RectTransform>().rect.width * 3;
            }

            DistributePages();
            // DistributePages leaves the scroll on the last page while sampling positions, so the
            // starting page is applied again below.
            _lerp = false;

            _currentScreen = StartingScreen - 1;
            // For example, with 3 pages and StartingScreen 2, _currentScreen is 1 and the
            // normalized position is 1/2 = 0.5.
            _scroll_rect.horizontalNormalizedPosition = (float)_currentScreen / (_screens - 1);
            ChangeBulletsInfo(_currentScreen);

            if (NextButton)
            {
                // Start runs once per component, so these listeners are added only once across
                // repeated enables.
                NextButton.GetComponent<Button>().onClick.AddListener(() => { NextScreen(); });
            }
            if (PrevButton)
            {
                PrevButton.GetComponent<Button>().onClick.AddListener(() => { PreviousScreen(); });
            }
        }
        void Update()
        {
            if (_lerp)
            {
                // Each frame closes a fraction transitionSpeed * deltaTime of the remaining gap,
                // about 7.5 * 0.016 ≈ 0.12 at 60 fps, so the motion slows as it nears the target.
                _screensContainer.localPosition = Vector3.Lerp(_screensContainer.localPosition, _lerp_target, transitionSpeed * Time.deltaTime);
                if (Vector3.Distance(_screensContainer.localPosition, _lerp_target) < 0.005f)
                {
                    _lerp = false;
                }

                // 점 이동 되돌리는거.
                if (Vector3.Distance(_screensContainer.localPosition, _lerp_target) < 5f)
                {
                    // Within 5 units the toggles follow the page nearest the content, and
                    // CurrentScreen also writes that page back to _currentScreen.
                    ChangeBulletsInfo(CurrentScreen());
                }
            }

            if (_fastSwipeTimer)
            {
                // Counted per frame, so the limit depends on frame rate: 30 frames is half a
                // second at 60 fps.
                _fastSwipeCounter++;
            }

			// Only one arrow is shown: Next on page 0, Prev on any other page, when the scene
			// gives both. The activeSelf checks keep SetActive from running every frame.
			if (NextButton && PrevButton && _currentScreen == 0 && PrevButton.activeSelf)
			{
				NextButton.SetActive(true);
				PrevButton.SetActive(false);
			}
			else if (NextButton && PrevButton && _currentScreen != 0 && NextButton.activeSelf)
			{
				NextButton.SetActive(false);
				PrevButton.SetActive(true);
			}
        }

		/// <summary>
		/// NextScreen and PreviousScreen change _currentScreen immediately and play both the click
		/// and the page sound. The private Command versions used by swipes only set the target, and
		/// leave _currentScreen for CurrentScreen in Update to change.
		/// </summary>
		public void NextScreen()
		{
			if (_currentScreen < _screens - 1)
			{
				PlayerPrefs.SetInt("BigMapBtnClick", 1);
				_currentScreen++;
				_lerp = true;
				Singleton<SoundManager>.GetInstance.playEFT(Singleton<SoundManager>.GetInstance.eft_BtnClick);
				Singleton<SoundManager>.GetInstance.playEFT(Singleton<SoundManager>.GetInstance.eft_PageMove);
				_lerp_target = _positions[_currentScreen];
				ChangeBulletsInfo(_currentScreen);
			}
		}


		public void PreviousScreen()
		{
			if (_currentScreen > 0)
			{
				_currentScreen--;
				_lerp = true;
				Singleton<SoundManager>.GetInstance.playEFT(Singleton<SoundManager>.GetInstance.eft_BtnClick);
				Singleton<SoundManager>.GetInstance.playEFT(Singleton<SoundManager>.GetInstance.eft_PageMove);
				_lerp_target = _positions[_currentScreen];
				ChangeBulletsInfo(_currentScreen);
			}
		}

        /// <summary>
        /// Ignores indexes outside 0 to _screens-1. It does not set _currentScreen; that is updated
        /// through CurrentScreen in Update once the content is within 5 units of the target.
        /// </summary>
        public void GoToScreen(int screenIndex)
        {
            if (screenIndex < _screens && screenIndex >= 0)
            {
                _lerp = true;
				PlayerPrefs.SetInt("BigMapBtnClick", 1);
				Singleton<SoundManager>.GetInstance.playEFT(Singleton<SoundManager>.GetInstance.eft_PageMove);
                _lerp_target = _positions[screenIndex];
                ChangeBulletsInfo(screenIndex);
            }
        }


        private void NextScreenCommand()
        {
            if (_currentScreen < _screens - 1)
            {
				_lerp = true;
				PlayerPrefs.SetInt("BigMapBtnClick", 1);
				Singleton<SoundManager>.GetInstance.playEFT(Singleton<SoundManager>.GetInstance.eft_PageMove);
                _lerp_target = _positions[_currentScreen + 1];
                ChangeBulletsInfo(_currentScreen + 1);
            }
        }

        private void PrevScreenCommand()
        {
            if (_currentScreen > 0)
            {
				_lerp = true;
				PlayerPrefs.SetInt("BigMapBtnClick", 1);
				Singleton<SoundManager>.GetInstance.playEFT(Singleton<SoundManager>.GetInstance.eft_PageMove);
                _lerp_target = _positions[_currentScreen - 1];
                ChangeBulletsInfo(_currentScreen - 1);
            }
        }

        /// <summary>
        /// Linear search for the nearest recorded page position; returns Vector3.zero when there
        /// are no pages.
        /// </summary>
        private Vector3 FindClosestFrom(Vector3 start, List<Vector3> positions)
        {
            Vector3 closest = Vector3.zero;

            float distance = Mathf.Infinity;

            foreach (Vector3 position in _positions)
            {
                if (Vector3.Distance(start, position) < distance)
                {
                    distance = Vector3.Distance(start, position);
                    closest = position;
                }
            }
            return closest;
        }

        /// <summary>
        /// Snaps the content's current position to the nearest page and, as a side effect, stores
        /// that page in _currentScreen.
        /// </summary>
        public int CurrentScreen()
        {
            Vector3 closestPosition = FindClosestFrom(_screensContainer.localPosition, _positions);
            _currentScreen = GetPageforPosition(closestPosition);
            return _currentScreen;
        }
        /// <summary>
        /// Turns on only the toggle whose child index equals the page, so any toggles beyond the
        /// page count stay off.
        /// </summary>
        private void ChangeBulletsInfo(int currentScreen)
        {
            if (Pagination)
            {
                for (int i = 0; i < Pagination.transform.childCount; i++)
                {
                    Pagination.transform.GetChild(i).GetComponent<Toggle>().isOn = (currentScreen == i) ? true : false;
                }
            }
        }
        /// <summary>
        /// Places child i at x = i * PageStep (_offset stays 0), sizes each child to this control's
        /// sizeDelta, and stretches the content's right edge to the last child's offset. It then
        /// records one content position per page by moving the scroll to i/(_screens-1), which
        /// leaves the scroll on the last page. For example, 3 children with PageStep 2400 sit at 0,
        /// 2400 and 4800, and offsetMax.x becomes 4800.
        /// </summary>
        private void DistributePages()
        {
            int _offset = 0;
            int _dimension = 0;
            Vector2 newSize = this.gameObject.GetComponent<RectTransform>().sizeDelta;
            int screenOffset = 0;
            for (int i = 0; i < _screensContainer.transform.childCount; i++)
            {
                RectTransform child = _screensContainer.transform.GetChild(i).gameObject.GetComponent<RectTransform>();
                screenOffset = _offset + i * PageStep;
                child.sizeDelta = new Vector2(newSize.x, newSize.y);
                child.anchoredPosition = new Vector2((screenOffset), 0f);
            }

            _dimension = screenOffset + _offset * -1;

            _screensContainer.GetComponent<RectTransform>().offsetMax = new Vector2(_dimension, 0);

            _screens = _screensContainer.childCount;
            _positions = new List<Vector3>();
            if (_screens > 0)
            {
                // A float index makes i / (_screens - 1) a float division, so 3 pages sample 0,
                // 0.5 and 1.
                for (float i = 0; i < _screens; i++)
                {
                    _scroll_rect.horizontalNormalizedPosition = i / (_screens - 1);
                    _positions.Add(_screensContainer.localPosition);
                }
            }

        }

        private int GetPageforPosition(Vector3 pos)
        {
            for (int i = 0; i < _positions.Count; i++)
            {
                // Exact Vector3 equality works because FindClosestFrom returns an element of
                // _positions itself; a position with no match gives page 0.
                if (_positions[i] == pos)
                {
                    return i;
                }
            }
            return 0;
        }

        // Link this to edit events and validate start screen
        private void OnValidate()
        {
            // Keeps StartingScreen between 1 and the child count in the editor; with no children
            // it ends at 1 because the lower bound is applied last.
            int childs = gameObject.GetComponent<ScrollRect>().content.childCount;
            if (StartingScreen > childs)
            {
                StartingScreen = childs;
            }
            if (StartingScreen < 1)
            {
                StartingScreen = 1;
            }
        }
        /// <summary>
        /// Resets the scroll to 0, lays the pages out again with the new child last, then returns
        /// to the current page's position.
        /// </summary>
        public void AddChild(GameObject GO)
        {
            _scroll_rect.horizontalNormalizedPosition = 0;
            GO.transform.SetParent(_screensContainer);
            DistributePages();
            _scroll_rect.horizontalNormalizedPosition = (float)_currentScreen / (_screens - 1);
        }

        /// <summary>
        /// Returns with ChildRemoved null for a negative index or one above the child count. An
        /// index equal to the count matches no child, so nothing is removed, but the pages are
        /// still laid out again. Afterwards _currentScreen is clamped to the new last page.
        /// </summary>
        public void RemoveChild(int index, out GameObject ChildRemoved)
        {
            ChildRemoved = null;
            if (index < 0 || index > _screensContainer.childCount)
            {
                return;
            }

            _scroll_rect.horizontalNormalizedPosition = 0;
            Transform t = _screensContainer.transform;
            int i = 0;
            foreach (Transform g in t)
            {
                if (i == index)
                {
                    g.SetParent(null);
                    ChildRemoved = g.gameObject;
                    break;
                }
                i++;
            }
            DistributePages();
            if (_currentScreen > _screens - 1)
            {
                _currentScreen = _screens - 1;
            }
            _scroll_rect.horizontalNormalizedPosition = (float)_currentScreen / (_screens - 1);
        }

        /// <summary>
        /// Recomputed on every OnEndDrag and only read there.
        /// </summary>
        private bool fastSwipe = false; //to determine if a fast swipe was performed
        //Drag
        public bool UseFastSwipe = true;
        public int FastSwipeThreshold = 100;
        /// <summary>
        /// Makes the first OnDrag of a gesture call OnBeginDrag; OnEndDrag sets it again for the
        /// next gesture.
        /// </summary>
        private bool _startDrag = true;
        private Vector3 _startPosition = new Vector3();

        /// <summary>
        /// Records where the content started, restarts the frame counter and syncs _currentScreen
        /// to the nearest page, so a swipe turns relative to the page the drag began on.
        /// </summary>
        public void OnBeginDrag(PointerEventData eventData)
        {
            _startPosition = _screensContainer.localPosition;
            _fastSwipeCounter = 0;
            _fastSwipeTimer = true;
            _currentScreen = CurrentScreen();
        }

        public void OnEndDrag(PointerEventData eventData)
        {
            _startDrag = true;

			// When horizontal scrolling is off, releasing a drag neither snaps nor turns a page.
			if (_scroll_rect.horizontal)
            {
                if (UseFastSwipe)
                {
                    fastSwipe = false;
                    _fastSwipeTimer = false;
                    // A fast swipe needs both at most 30 counted frames and more than
                    // FastSwipeThreshold units of movement. For example, with threshold 100, 150
                    // units in 20 frames turns a page, while 150 units in 40 frames snaps to the
                    // nearest page.
                    if (_fastSwipeCounter <= _fastSwipeTarget)
                    {
                        if (Math.Abs(_startPosition.x - _screensContainer.localPosition.x) > FastSwipeThreshold)
                        {
                            fastSwipe = true;
                        }
                    }
                    if (fastSwipe)
                    {
                        // The content moving left (start x greater than current x) means going to
                        // the next page.
                        if (_startPosition.x - _screensContainer.localPosition.x > 0)
                        {
                            NextScreenCommand();
                        }
                        else
                        {
                            PrevScreenCommand();
                        }
                    }
                    else
                    {
                        _lerp = true;
                        _lerp_target = FindClosestFrom(_screensContainer.localPosition, _positions);
                        _currentScreen = GetPageforPosition(_lerp_target);
                    }
                }
                else
                {
                    _lerp = true;
                    _lerp_target = FindClosestFrom(_screensContainer.localPosition, _positions);
                    _currentScreen = GetPageforPosition(_lerp_target);

                }
            }
        }

        public void OnDrag(PointerEventData eventData)
        {
            // Any drag stops an easing in progress so the content follows the pointer.
            _lerp = false;
            if (_startDrag)
            {
                OnBeginDrag(eventData);
                _startDrag = false;
            }

        }
    }
}
