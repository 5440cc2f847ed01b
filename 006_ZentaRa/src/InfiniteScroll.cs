/*
 * Scroll list built on InfiniteScrollRect that reuses a pool of item objects instead of creating
 * one per data row. Init(count, center) fills the content. If the row count is within
 * maxElementsAllowed, every row gets its own object. Otherwise it builds about one viewport of
 * items plus an even-sized spare batch, parks half the spares in offViewElementsHolder, and
 * applies a negative top padding. Update watches content.anchoredPosition and calls MoveItemToEnd
 * or MoveItemToStart. These swap objects between the content and the holder, offset the content by
 * the moved item's height, and fire the onMoveElementTo callbacks with a row index so callers can
 * refill them. firstIndexShown, lastIndexShown, topReached and bottomReached track the rows shown
 * and stop recycling at the data ends.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using System;
using System.Linq;

public class InfiniteScroll : InfiniteScrollRect {

	#region EVALUATION

	private const string tracePrefix = "[INFINITE SCROLL] - ";

	#endregion

	#region SCRIPTABLE OBJECT PARAMETERS

	/// <summary>
	/// Callbacks a caller assigns to fill or refill item objects.
	/// </summary>
	public delegate void DoOnElement(GameObject _item);
	public delegate void DoOnMoveElement(GameObject _item, int _index);
	public delegate void OnInit(List<GameObject> _usableElements);

	#endregion

	#region IN SCENE VARIABLES

	// Holder for the items out of the scroll view and preloaded elements
	public Transform offViewElementsHolder;

	// The template of the items that are in the list
	public GameObject listElement;

	// Flag to indicate if the scroll should initializate on Start
	public bool autoInitialize = false;

	#endregion

	#region PRIVATE VARIABLES

	// Flag to indicate if the script has been initializated
	private bool initializated = false;

	// The CanvasGroup of the content
	private CanvasGroup contentCG;

	// The content's RectTransform
	private RectTransform scrollRT;

	// Game Objects
	private List<GameObject> inViewElements;
	/// <summary>
	/// Spare items parked under offViewElementsHolder while recycling is active.
	/// </summary>
	private List<GameObject> offViewElements;
	/// <summary>
	/// True only when the pool is smaller than the row count and recycling is running.
	/// </summary>
	private bool offViewElementsActivated = false;

	// Values
	private int inViewElementsCount = 0;
	private float inViewElementsHeight = 0f;
	private int offViewElementsCount = 0;
	private float offViewElementsHeight = 0f;
	/// <summary>
	/// Only the coroutine Init without arguments increments this.
	/// </summary>
	private int offTopPreloadedElementsCount = 0;

	// Vars
	private Vector2 dragOffset = Vector2.zero;
	/// <summary>
	/// elementsCount is the total number of data rows; first and last index give the rows currently
	/// held in the content.
	/// </summary>
	private int elementsCount = 0;
	private int firstIndexShown = 0;
	private int lastIndexShown = 0;
	
	// Actions
	public OnInit onInit = (_usableElements) => { };
	/// <summary>
	/// No-op defaults let these be invoked without a null check; Reset, however, sets onInit to
	/// null.
	/// </summary>
	public DoOnElement onCreateListElement = (_item) => { };
	public DoOnMoveElement onMoveElementToStart = (_item, _index) => { };
	public DoOnMoveElement onMoveElementToEnd = (_item, _index) => { };

	// Some controls
	[HideInInspector]
	private bool topReached = false;
	[HideInInspector]
	private bool bottomReached = false;

	// For special cases, when the scroll needs to be
	// positioned in a especific element
	private int centerElementIndex = -1;
	/// <summary>
	/// -1 means no row is requested to be centered.
	/// </summary>
	private GameObject centerElement = null;

	#endregion

	#region PUBLIC VARIABLES

	// Control for content size
	public int maxElementsAllowed = 30;

	#endregion

	#region GETTERS

	public List<GameObject> InViewElements{ get { return inViewElements; } }
	public List<GameObject> OffViewElements{ get { return offViewElements; } }
	public int InViewElementsCount{ get { return inViewElementsCount; } }
	public float InViewElementsHeight{ get { return inViewElementsHeight; } }
	public int OffViewElementsCount{ get { return offViewElementsCount; } }
	public float OffViewElementsHeight{ get { return offViewElementsHeight; } }
	public int OffTopPreloadedElementsCount{ get { return offTopPreloadedElementsCount; } }
	public bool TopReached{ get { return topReached; } set { topReached = value; } }
	public bool BottomReached { get { return bottomReached; } set { bottomReached = value; } }

	#endregion

	#region UNITY CALLBACKS

	/// <summary>
	/// Setup is skipped outside play mode. Content stays invisible through its CanvasGroup alpha
	/// until ExecuteOnInit shows it.
	/// </summary>
	private void Awake()
	{
		if(!Application.isPlaying)
		{
			return;
		}
		initializated = false;
		offViewElementsActivated = false;
		inViewElements = new List<GameObject>();
		offViewElements = new List<GameObject>();
		dragOffset = Vector2.zero;
		elementsCount = 0;
		firstIndexShown = 0;
		lastIndexShown = 0;
		contentCG = content.transform.GetOrAddComponent<CanvasGroup>();
		ShowContent(false);
		scrollRT = gameObject.GetComponent<RectTransform>();
		AlterMovementType(MovementType.Unrestricted);
	}

	private void Start()
	{
		if(!Application.isPlaying)
		{
			return;
		}
		if(autoInitialize)
		{
			StartCoroutine (Init ());
		}
	}

	private void Update()
	{
		if(!Application.isPlaying)
		{
			return;
		}
		if(!initializated)
		{
			return;
		}
		// Content child 0 is never recycled; recycling works from child 1. Example: items 1000
		// high, viewport 400 and child 0 20 high trigger a move to the end once y exceeds 620.
		if(offViewElementsActivated && content.anchoredPosition.y > inViewElementsHeight - GetHeight(scrollRT) + GetHeight(content.transform.GetChild(0).gameObject) &&! bottomReached)
		{
			MoveItemToEnd();
		}
		else if(offViewElementsActivated && content.anchoredPosition.y < 0f &&! topReached)
		{
			MoveItemToStart();
		}

		if(offViewElementsActivated)
		{
			CheckMovementType();
		}
	}

	#endregion

	#region PUBLIC METHODS

	// Initialise the infinite scroll based on the screens height
	public IEnumerator Init()
	{
		float contentSize = 0f;
		// Creates items until their combined height exceeds five viewport heights. One frame is
		// yielded per item so layout gives it a real height; a height of 0 or less counts as 10 so
		// the loop still advances.
		while (contentSize <= GetHeight(scrollRT) * 5)
		{
			// Instantiate list items
			GameObject newListItem = CreateListElement(listElement);
			inViewElements.Add(newListItem);
			yield return null;
			// Keep track of height
			contentSize = contentSize + (GetHeight(newListItem) <= 0 ? 10 : GetHeight(newListItem));
		}

		// Preload elements out of view for better performance
		float offTopPreloadedElementsHeight = 0f;
		foreach (Transform listItem in content.transform)
		{
			offTopPreloadedElementsHeight = offTopPreloadedElementsHeight + GetHeight(listItem.gameObject);

			// If element does not ocupate 25% of the hold content size it will remain unused preloaded
			if(offTopPreloadedElementsHeight < Convert.ToInt32(contentSize * 0.25f))
			{
				// This element will need to be removed from the usable elements
				inViewElements.Remove(listItem.gameObject);
				offTopPreloadedElementsCount++;
			}
		}
		// Hold the content on screen with all the preloaded elements to 
		// avoid visible elements created from screen by preload positioning
		content.GetComponent<VerticalLayoutGroup> ().padding = new RectOffset(0, 0, -Convert.ToInt32(contentSize * 0.25f), 0);
		topReached = true;
		bottomReached = false;
		initializated = true;

		StartCoroutine(ExecuteOnInit());
	}

	/// <summary>
	/// Initialisation when you know the numbers of elements
	/// </summary>
	public void Init(int _elementsCount, int _centerRowIndex = -1)
	{
		centerElementIndex = _centerRowIndex;
		// Starting the coroutine runs it immediately up to its first yield, so a re-init calls
		// Reset (which clears onInit) before this returns; assign onInit after calling Init.
		StartCoroutine (InitWhitNumElements(_elementsCount));
	}

	private IEnumerator InitWhitNumElements(int _elementsCount)
	{
		if(initializated)
		{
			ShowContent(false);
			Reset();
		}
		float contentSize = 0f;
		int elementsCreated = 0;

		// For cases when the max elements the scroll allows is bigger
		// than the number of elements the scroll needs 
		if(_elementsCount <= maxElementsAllowed )
		{
			while (elementsCreated < _elementsCount)
			{
				// Instantiate list items
				GameObject newListItem = CreateListElement(listElement);
				inViewElements.Add(newListItem);
				if(centerElementIndex != -1 && elementsCreated == centerElementIndex)
				{
					centerElement = newListItem;
				}
				yield return null;

				// Keep track of height
				contentSize = contentSize + (GetHeight(newListItem) <= 0 ? 10 : GetHeight(newListItem));
				elementsCreated++;
			}

			inViewElementsCount = elementsCreated;
			inViewElementsHeight = contentSize;
			firstIndexShown = 0;
			lastIndexShown = elementsCreated;
			topReached = true;
			bottomReached = true;
			offViewElementsActivated = false;
			AlterMovementType(MovementType.Elastic);
		}
		else
		{
			// For cases when the max elements for the scroll is smaller
			// than the total elements that need to be in the scroll
			while (contentSize <= GetHeight(scrollRT) && elementsCreated < _elementsCount - 1)
			{
				// Instantiate list items
				GameObject newListItem = CreateListElement(listElement);
				inViewElements.Add(newListItem);
				if(centerElementIndex != -1 && elementsCreated == centerElementIndex)
				{
					centerElement = newListItem;
				}
				yield return null;

				// Keep track of height
				contentSize = contentSize + (GetHeight(newListItem) <= 0 ? 10 : GetHeight(newListItem));
				elementsCreated++;
			}
			inViewElementsCount = elementsCreated;
			inViewElementsHeight = contentSize;
			firstIndexShown = 0;
			lastIndexShown = elementsCreated;
			if (contentSize > GetHeight(scrollRT))
			{
				// Instantiate off view list items
				float offViewContentSize = 0f;
				int offViewElementsCreated = 0;
				// The spare batch is at least one viewport high and even in count so it splits in
				// halves. Example: viewport 400 and items 80 high: after five items 400 <= 400
				// continues, six items reach 480 and stop.
				while (offViewContentSize <= GetHeight(scrollRT) || offViewElementsCreated % 2 != 0)
				{
					// Instantiate list items
					GameObject newListItem = CreateListElement(listElement);
					inViewElements.Add(newListItem);
					if(centerElementIndex != -1 && (elementsCreated + offViewElementsCreated) == centerElementIndex)
					{
						centerElement = newListItem;
					}
					yield return null;

					// Keep track of height
					offViewContentSize = offViewContentSize + (GetHeight(newListItem) <= 0 ? 10 : GetHeight(newListItem));
					offViewElementsCreated++;
				}
				offViewElementsCount = offViewElementsCreated;
				offViewElementsHeight = offViewContentSize;
				offViewElementsActivated = true;

				// Preload elements out of view for better performance
				int index = inViewElements.Count;
				// With the fixed child at index 0, child index inViewElements.Count is the last
				// item; each pass moves the current last item into the holder. Six spares give
				// three passes.
				for (int i = 0; i < offViewElementsCount * 0.5; i++)
				{
					Transform element = content.transform.GetChild(index);
					inViewElements.Remove(element.gameObject);
					offViewElements.Add(element.gameObject);

					element.SetParent(offViewElementsHolder);

					index -= 1;
				}
				lastIndexShown = inViewElements.Count - 1;
				// Apply offset for initialisation
				content.GetComponent<VerticalLayoutGroup> ().padding = new RectOffset(0, 0, -Convert.ToInt32(offViewContentSize * 0.5f), 0);

				bottomReached = false;
			}
			else
			{
				// Everything fits in the viewport, so there is no further row to bring in.
				bottomReached = true;
			}
			topReached = true;
		}

		initializated = true;
		// Used by the bottomReached test and SpaceForCentering.
		elementsCount = _elementsCount;

		StartCoroutine(ExecuteOnInit());
	}

	/// <summary>
	/// Passes a copy of the usable items to onInit, scrolls to the top, shows the content, and
	/// waits one frame for layout before centering.
	/// </summary>
	public IEnumerator ExecuteOnInit()
	{
		if (onInit != null)
		{
			onInit(GetUsableElements());
			content.anchoredPosition = new Vector2(0f, 0f);
			ShowContent(true);
			yield return null;
			yield return StartCoroutine(CenterListElement());
		}
		else
		{
			throw new Exception("onInit is NULL");
		}
	}

	public void Reset()
	{
		// Items are unparented before Destroy because destruction is deferred to the end of the
		// frame; the layout must drop them at once.
		onInit = null;
		ShowContent(false);
		foreach (GameObject element in inViewElements)
		{
			element.transform.SetParent(null);
			Destroy(element);
		}
		inViewElementsCount = 0;
		inViewElementsHeight = 0f;
		inViewElements = new List<GameObject>();

		foreach (GameObject element in offViewElements)
		{
			element.transform.SetParent(null);
			Destroy(element);
		}
		offViewElementsCount = 0;
		offViewElementsHeight = 0f;
		offViewElementsActivated = false;
		offViewElements = new List<GameObject>();
		firstIndexShown = 0;
		lastIndexShown = 0;
		elementsCount = 0;
		centerElementIndex = -1;
		centerElement = null;
		initializated = false;

		content.GetComponent<VerticalLayoutGroup> ().padding = new RectOffset(0, 0, 0, 0);
		AlterMovementType(MovementType.Elastic);
	}

	#endregion

	#region PRIVATE METHODS

	private void ShowContent(bool _show = true)
	{
		contentCG.alpha = _show ? 1f : 0f;
	}

	private GameObject CreateListElement(GameObject _item)
	{
		// onCreateListElement runs before the item is named and parented; the name suffix is the
		// content child count at that moment.
		GameObject newListItem = (GameObject)Instantiate(_item);
		onCreateListElement(newListItem);

		newListItem.name = _item.name + "_" + content.childCount.ToString();
		newListItem.transform.SetParent(content.transform, false);
		newListItem.gameObject.SetActive(true);
		return newListItem;
	}

	/// <summary>
	/// Steps the content up by the height of child 1 each frame until the target row is in range
	/// and on screen. It then takes up to SpaceForCentering more steps until centered. Each yield
	/// lets Update recycle between steps.
	/// </summary>
	private IEnumerator CenterListElement()
	{
		if (centerElementIndex != -1)
		{
			if(offViewElementsActivated && !IsIndexPresent(centerElementIndex))
			{
				do
				{
					content.anchoredPosition = content.anchoredPosition + new Vector2(0f, GetHeight(content.transform.GetChild(1).gameObject));
					yield return null;
				}
				while(!IsIndexPresent(centerElementIndex) || !IsElementOnScreen(centerElement));

				int spacesForCentering = SpaceForCentering(centerElementIndex);
				while(spacesForCentering > 0 && !IsElementCentered(centerElement))
				{
					content.anchoredPosition = content.anchoredPosition + new Vector2(0f, GetHeight(content.transform.GetChild(1).gameObject));
					spacesForCentering--;
					yield return null;
				}
			}
			else if(!IsElementOnScreen(centerElement))
			{
				do
				{
					content.anchoredPosition = content.anchoredPosition + new Vector2(0f, GetHeight(content.transform.GetChild(1).gameObject));
					yield return null;
				}
				while(!IsElementOnScreen(centerElement));
				int spacesForCentering = SpaceForCentering(centerElementIndex);
				while(spacesForCentering > 0 && !IsElementCentered(centerElement))
				{
					content.anchoredPosition = content.anchoredPosition + new Vector2(0f, GetHeight(content.transform.GetChild(1).gameObject));
					spacesForCentering--;
					yield return null;
				}
			}
		}
		yield return null;
	}

	private void MoveItemToStart()
	{
		// Loops while still above the top threshold, so one fast fling can recycle several items
		// in one frame.
		while(content.anchoredPosition.y < 0f &&! topReached)
		{
			firstIndexShown--;
			lastIndexShown--;

			topReached = firstIndexShown <= 0 ? true : false;

				
			// The last parked item is inserted at sibling index 1, just after the fixed child 0.
			Transform offViewElement = offViewElementsHolder.GetChild(offViewElementsHolder.childCount - 1);
			offViewElement.SetParent(content.transform);
			offViewElement.SetSiblingIndex(1);
			onMoveElementToStart(offViewElement.gameObject, firstIndexShown);

			Transform inViewElement = content.transform.GetChild(content.transform.childCount - 1);
			Vector2 inViewElementOffset = new Vector2(0f, GetHeight(inViewElement.gameObject));
			// Moving the last content item out shrinks the content. Shifting anchoredPosition by
			// its height keeps the visible items still, and the shift is accumulated and passed to
			// the base class.
			dragOffset = dragOffset + (inViewElementOffset);
			content.anchoredPosition = content.anchoredPosition + (inViewElementOffset);
			AlterContentStartPosition(dragOffset);
			AlterPrevPosition(dragOffset);
			inViewElement.SetParent(offViewElementsHolder);
			inViewElement.SetAsLastSibling();
			// The callback also fires for the item being parked, with the same firstIndexShown.
			onMoveElementToStart(inViewElement.gameObject, firstIndexShown);
		}
		bottomReached = false;
	}

	private void MoveItemToEnd()
	{
		// Mirror of MoveItemToStart. Example: with 50 rows it stops once lastIndexShown reaches
		// 49.
		while(content.anchoredPosition.y > inViewElementsHeight - GetHeight(scrollRT) + GetHeight(content.transform.GetChild(0).gameObject) &&! bottomReached)
		{
			firstIndexShown++;
			lastIndexShown++;

			bottomReached = lastIndexShown >= elementsCount - 1 ? true : false;
				
			Transform inViewElement = content.transform.GetChild(1);
			inViewElement.SetParent(offViewElementsHolder);
			inViewElement.SetAsLastSibling();

			Transform offViewElement = offViewElementsHolder.GetChild(0);
			Vector2 offViewElementOffset = new Vector2(0f, -GetHeight(offViewElement.gameObject));
			dragOffset = dragOffset + (offViewElementOffset);
			content.anchoredPosition = content.anchoredPosition + (offViewElementOffset);
			AlterContentStartPosition(dragOffset);
			AlterPrevPosition(dragOffset);
			offViewElement.SetParent(content.transform);
			offViewElement.SetAsLastSibling();

			onMoveElementToEnd(offViewElement.gameObject, lastIndexShown);
			// Keeps centerElement pointing at the object that now shows the target row.
			if(centerElementIndex != -1 && lastIndexShown == centerElementIndex)
			{
				centerElement = offViewElement.gameObject;
			}
		}
		topReached = false;
	}

	/// <summary>
	/// Unrestricted lets the pooled content move past its own bounds so recycling can trigger.
	/// Elastic is used only when a real data end is reached and the content is past that end.
	/// </summary>
	private void CheckMovementType()
	{
		if(topReached)
		{
			if (content.anchoredPosition.y < 0f)
			{
				AlterMovementType(MovementType.Elastic);
			}
			else
			{
				AlterMovementType(MovementType.Unrestricted);
			}
		}
		else if(bottomReached)
		{
			// The bottom limit includes half the spare height, the part kept in the content.
			if(content.anchoredPosition.y > inViewElementsHeight - GetHeight(scrollRT) + offViewElementsHeight * 0.5f)
			{
				AlterMovementType(MovementType.Elastic);
			}
			else
			{
				AlterMovementType(MovementType.Unrestricted);
			}
		}
		else
		{
			AlterMovementType(MovementType.Unrestricted);
		}
	}

	/// <summary>
	/// Returns the local rect height; throws if the object has no RectTransform.
	/// </summary>
	private float GetHeight(GameObject _gameObject)
	{
		RectTransform rectTrans = _gameObject.GetComponent<RectTransform>();
		if(rectTrans != null)
		{
			return GetHeight(rectTrans);
		}
		else
		{
			throw new Exception("Error getting height. The gameObject does not have a RectTransform");
		}
	}

	private float GetHeight(RectTransform _rectTrans)
	{
		if(_rectTrans == null)
		{
			throw new Exception("Error getting height. The RectTransform is null");
		}
		return _rectTrans.rect.size.y;
	}

	/// <summary>
	/// Inclusive range check against the rows currently in the content.
	/// </summary>
	private bool IsIndexPresent(int _index)
	{
		if(_index >= firstIndexShown && _index <= lastIndexShown )
		{
			return true;
		}
		return false;
	}

	/// <summary>
	/// Compares world y: the point half an item below the element's position must lie within one
	/// item height of the scroll's position.
	/// </summary>
	private bool IsElementCentered(GameObject _element)
	{
        var scrollPosition = this.GetComponent<RectTransform>().position.y;
        var elementHeight = GetHeight(_element);
		var elementPosition = _element.GetComponent<RectTransform>().position.y - GetHeight(_element) * 0.5f;

		if(elementPosition <= scrollPosition + elementHeight && elementPosition >= scrollPosition - elementHeight)
		{
			return true;
		}
		return false;
	}

	/// <summary>
	/// Converts the point half an item below the element into the scroll's local space and tests it
	/// against the scroll rect.
	/// </summary>
	private bool IsElementOnScreen(GameObject _element)
	{
        var scrollPosition = this.GetComponent<RectTransform>().position.y;
		var scrollSize = GetHeight(scrollRT);
        var scrollRect = scrollRT.rect;
        var elementPosition = _element.GetComponent<RectTransform>().position;
        var matrixPosition = new Vector3(elementPosition.x, elementPosition.y - GetHeight(_element) * 0.5f, elementPosition.z);

        if(scrollRect.Contains(scrollRT.InverseTransformPoint(matrixPosition)))
		{
			return true;
		}
		return false;
	}

	/// <summary>
	/// Rows after the index, which limit how far the list can still scroll. Example: 20 rows and
	/// index 17 give 2. Throws if the index is not below elementsCount.
	/// </summary>
	private int SpaceForCentering(int _index)
	{
		if(_index >= elementsCount)
		{
			throw new Exception("[INFINITE SCROLL] - _index is bigger than the elements in the scroll");
		}
		return elementsCount - _index - 1;
	}

	private List<GameObject> GetUsableElements()
	{
		// Returns a copy, so callers cannot change the internal list.
		List<GameObject> usableElements = inViewElements.ToList();
		return usableElements;
	}

	#endregion

	#region OVERRIDE METHODS

	public override void OnInitializePotentialDrag(UnityEngine.EventSystems.PointerEventData eventData)
	{
		if(offViewElementsActivated)
		{
			// A new drag starts unrestricted so recycling is not held back by Elastic bounds.
			AlterMovementType(MovementType.Unrestricted);
		}

		base.OnInitializePotentialDrag(eventData);
	}

	public override void OnDrag(UnityEngine.EventSystems.PointerEventData eventData)
	{
		// Past the top end, a drag with non-negative y direction moves freely and the opposite
		// direction is elastic; the bottom case mirrors this.
		if(offViewElementsActivated && topReached && content.anchoredPosition.y < 0f)
		{
			if (GetDragDirection(eventData).y >= 0)
			{
				AlterMovementType(MovementType.Unrestricted);
			}
			else
			{
				AlterMovementType(MovementType.Elastic);
			}
		}
		else if(offViewElementsActivated && bottomReached && content.anchoredPosition.y > inViewElementsHeight - GetHeight(scrollRT) + offViewElementsHeight * 0.5f)
		{
			if (GetDragDirection(eventData).y < 0)
			{
				AlterMovementType(MovementType.Unrestricted);
			}
			else
			{
				AlterMovementType(MovementType.Elastic);
			}
		}
		// The offset built up by recycling is only needed until the next drag event, so it is
		// cleared before the base handler runs.
		if(dragOffset != Vector2.zero)
		{
			dragOffset = Vector2.zero;
		}

		base.OnDrag(eventData);
	}
	#endregion

}
