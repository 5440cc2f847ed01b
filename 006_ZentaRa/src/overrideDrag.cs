/*
 * Makes a vertical scroll list look endless by recycling the same rows. Start runs the Init
 * coroutine, which fills the content with copies of listItem and sets the flag that enables
 * Update. Update moves rows from one end to the other once the content scrolls past a row's
 * height, offsetting the content so nothing visibly jumps. OnDrag restarts the drag after such a
 * shift so the drag follows the moved content.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class overrideDrag : InfiniteScrollRect {
    private const string tracePrefix = "[CUSTOM SCROLL] - ";

    [HideInInspector] public GameObject listItem; /*<! Element to make look like infinite*/
    
    private bool initializated;

    private RectTransform scrollRT;

    private bool isDragging = false;
    /// <summary>
    /// Set to a non-zero value when a recycle shifts the content. OnDrag checks it to restart the
    /// drag.
    /// </summary>
    private Vector2 dragOffset = Vector2.zero;
    private Vector2 draggingAnchoredPosition = new Vector2();

    List<GameObject> elements;

    protected RectTransform ScrollRT
    {
        get
        {
            if (scrollRT == null)
            {
                scrollRT = GetComponent<RectTransform>();
            }

            return scrollRT;
        }
    }

    private void Awake()
    {
        // Nothing runs outside play mode, so no rows are built in the editor.
        if (!Application.isPlaying)
            return;

        initializated = false;
        isDragging = false;
    }

    void Start ()
    {
        if (!Application.isPlaying)
            return;

        StartCoroutine (Init ());
	}

    void Update()
    {
        if (!Application.isPlaying)
            return;
        if (!initializated)
            return;

        // Scrolling up past the first row's height sends rows to the end, and scrolling below
        // minus the last row's height brings rows to the start. The early return keeps both from
        // running in one frame.
        if (content.anchoredPosition.y > 0)
        {
            if (content.anchoredPosition.y > GetHeight(content.transform.GetChild(0).gameObject))
            {
                MoveItemToEnd();
                return;
            }
        }

        if (content.anchoredPosition.y < 0)
        {
            if (content.anchoredPosition.y < GetHeight(content.transform.GetChild(content.transform.childCount - 1).gameObject)*-1)
            {
                MoveItemToStart();
            }
        }
    }

    public IEnumerator Init ()
    {
        scrollRT = GetComponent<RectTransform>();

        elements = new List<GameObject>();

        float contentSize = 0f;
        // Adds rows until their total height exceeds five times the viewport, for example more
        // than 1500 for a 300-tall view. Each row is measured one frame after creation so layout
        // has sized it, and a zero height counts as 10 so the loop always advances.
        while (contentSize <= GetHeight(scrollRT)*5)
        {
            GameObject newListItem = CreateListItem(listItem);

            elements.Add(newListItem);

            yield return null;
            contentSize += GetHeight(newListItem) <= 0 ? 10 : GetHeight(newListItem);
        }

        // A negative top padding of a quarter of the content, for example -400 for 1600, starts
        // the view partway into the rows so there is room to scroll both ways.
        content.GetComponent<VerticalLayoutGroup>().padding = new RectOffset(0, 0, -Convert.ToInt32(contentSize * 0.25f), 0);
        initializated = true;
    }


    /// <summary>
    /// Crea un elemento dentro de la lista y lo convierte en hijo del content's scrollrect
    /// </summary>
    /// <returns>GameObject creado</returns>
    private GameObject CreateListItem(GameObject _item)
    {
        GameObject newListItem = Instantiate(_item);
        newListItem.GetComponent<blitzRowRank>().Init(BlitzResultsManagerRefs.rankLogic.RankRowHeigth);
        // The suffix is the child count before parenting, so the first copy ends in _0.
        newListItem.name = _item.name + "_" + content.childCount.ToString();
        newListItem.transform.SetParent(content.transform, false);

        //Se muestra el elemento. Venian desactivados para esconder el Junp Aparece en el primer frame
        newListItem.gameObject.SetActive(true);

        return newListItem;        
    }


    private void MoveItemToStart()
    {
        // Loops so that a large jump moves several rows in one frame. For example, y -130 with a
        // 50-tall last row becomes -80 and then -30 and stops there, with each row moved to the
        // top as its height is added back.
        while (content.anchoredPosition.y < GetHeight(content.transform.GetChild(content.transform.childCount - 1).gameObject) * -1)
        {
            Transform itemBottom = content.transform.GetChild(content.transform.childCount - 1);
            dragOffset = new Vector2(0f, GetHeight(itemBottom.gameObject));
            SetContentAnchoredPosition(content.anchoredPosition + dragOffset);
            itemBottom.SetAsFirstSibling();
        }
    }

    private void MoveItemToEnd()
    {
        while (content.anchoredPosition.y > GetHeight(content.transform.GetChild(0).gameObject))
        {
            Transform itemTop = content.transform.GetChild(0);            
            dragOffset = new Vector2(0f, -GetHeight(itemTop.gameObject));
            SetContentAnchoredPosition(content.anchoredPosition + dragOffset);
            itemTop.SetAsLastSibling();
        }
    }

    #region GET_METHODS

    /// <summary>
    /// Returns the height a GameObject
    /// </summary>
    /// <returns>The height of the GameObject</returns>
    /// <param name="_gameObject">GameObject object.</param>
    private float GetHeight(GameObject _gameObject)
    {
        RectTransform _rectTrans = _gameObject.GetComponent<RectTransform>();
        if (_rectTrans != null)
        {
            return GetHeight(_rectTrans);
        }
        else
            throw new Exception("Error getting height. The gameObject does not have a RectTransform");
    }

    /// <summary>
    /// Returns the height of a RectTransform
    /// </summary>
    /// <returns>The height</returns>
    /// <param name="_rectTrans">RectTransform .</param>
    private float GetHeight(RectTransform _rectTrans)
    {
        if (_rectTrans == null)
            throw new Exception("Error getting height. The RectTransform is null");

        return _rectTrans.rect.size.y;
    }
    #endregion

    /// <summary>
    /// Called by a BaseInputModule when a drag is about to begin.
    /// </summary>
    /// <param name="eventData"></param>
    public override void OnBeginDrag(PointerEventData eventData)
    {
        dragOffset = Vector2.zero;

        base.OnBeginDrag(eventData);
    }

    /// <summary>
    /// Called by a BaseInputModule while a drag is in progress.
    /// </summary>
    /// <param name="eventData"></param>
    public override void OnDrag(PointerEventData eventData)
    {
        // A recycle shifted the content during this drag. Calling OnBeginDrag records the current
        // position as the new drag start, so base.OnDrag doesn't pull the content back to where
        // the drag began.
        if (dragOffset != Vector2.zero)
        {
            OnBeginDrag(eventData);
            base.OnDrag(eventData);
            dragOffset = Vector2.zero;
        }
        else
        {
            base.OnDrag(eventData);
        }
    }

    protected override void LateUpdate()
    {
        base.LateUpdate();
    }

    public override void OnScroll(PointerEventData eventData)
    {
        base.OnScroll(eventData);
    }
}
