/*
 * Keeps a list of model/view pairs and lays the views out as cells of an NGUI UIGrid inside a
 * draggable panel. The constructor builds the root either from a prefab, with a "grid" child,
 * optional "inner"/"outer" frames and a collider, or bare with a vertical grid. Subclasses set a
 * LayoutFunc that fills each new view. Add creates the view, calls that function, adds a button
 * when asked, and records an Entry. Add does not relayout, so callers run UpdateGrid afterwards to
 * size the frames and collider from the item count. SetToTop resets the panel's scroll position.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using PriveLio;

public class GridContainer<T> {
	protected UIGrid _grid;
	protected UISlicedSprite _inner;
	protected UISlicedSprite _outer;
	protected UISprite _separator;
	public UIWidget _sizer;
	protected GameObject _gridRoot;
	protected Vector2 _size;
	
	public delegate void LayoutFunc(T model, GameObject view, out bool clickable);
	LayoutFunc _layoutFunc;
	
	protected List<Entry> _itemList = new List<Entry>();
	
	public bool useCustomSizer = false;
	
	public GridContainer(GameObject parent, float cellWidth, float cellHeight, string prefabName) {
		// The prefab path expects a child named "grid" holding a UIGrid.
		if (prefabName != null) {					
			GameObject prefab = PlatformUI.LoadPrefab(prefabName, false);
			_gridRoot = NGUITools.AddChild(parent, prefab);
			_grid = _gridRoot.transform.Find("grid").GetComponent<UIGrid>();
			NGUITools.AddWidgetCollider(_gridRoot);
		}
		else {
			// Without a prefab there are no frames or collider, and the grid defaults to vertical.
			_gridRoot = NGUITools.AddChild(parent);
			_gridRoot.name = "_gridContainer::" + typeof(T).FullName;
			_grid = _gridRoot.AddComponent<UIGrid>();
			_grid.arrangement = UIGrid.Arrangement.Vertical;
		}
		// Forwards drags on the root to the enclosing draggable panel so the list scrolls.
		_gridRoot.AddComponent<UIDragPanelContents>();
		
		if (_gridRoot.transform.Find("inner") != null) {
			_inner = _gridRoot.transform.Find("inner").GetComponent<UISlicedSprite>();
			_inner.width = (int)cellWidth;
			_inner.height = (int)cellHeight;
		}
		
		if (_gridRoot.transform.Find("outer") != null) {
			_outer = _gridRoot.transform.Find("outer").GetComponent<UISlicedSprite>();
			_outer.width = (int)cellWidth;
			_outer.height = (int)cellHeight;			
		}
				
		_grid.cellHeight = cellHeight;
		_grid.cellWidth = cellWidth;

		
		// The drag-finished hook is attached only when a draggable panel sits among the grid's
		// parents.
		var panel = NGUITools.FindInParents<UIDraggablePanel>(this._grid.gameObject);
		if (panel != null) {
			panel.onDragFinished = DragFinished;
		}
	}
	
	public UIGrid grid { get { return _grid;} }
	
	public Bounds bounds {
		get {
			return new Bounds(this._outer.transform.localPosition, this._outer.transform.localScale);
		}
	}
	
	void DragFinished() {
		var panel = NGUITools.FindInParents<UIDraggablePanel>(this._grid.gameObject);
		if (_grid.arrangement == UIGrid.Arrangement.Horizontal && !panel.shouldMoveHorizontally) {
		}
	}
	
	public void SetLayoutFunc(LayoutFunc layoutFunc) {
		this._layoutFunc = layoutFunc;
	}
	
	public void UpdateGrid() {
		if (_grid.arrangement == UIGrid.Arrangement.Horizontal) {
			// For example, a vertical list of 3 cells of 500×140 gives a size of 500×420.
			_size.x = _grid.cellWidth * _itemList.Count;
			_size.y = _grid.cellHeight;
		}
		else {
			_size.x = _grid.cellWidth;
			_size.y = _grid.cellHeight * _itemList.Count;
		}
		_grid.Reposition();
		
		var wsize = _size;
		// Continuing the example: y = -210 + 70 - 1.5 = -141.5, which centres the frames on the
		// rows below the first cell.
		var y = -wsize.y / 2 + _grid.cellHeight/2 - _itemList.Count * 0.5f;
		// Inner frame is 20 larger than the content (520×440), the outer frame 30 more (550×470),
		// and the collider 1.3 times the outer (715×611).
		wsize = wsize + Vector2.one * 20f;
		if (_inner) {
			_inner.transform.SetLocalPositionXY(0f, y);
			_inner.width = (int)wsize.x;
			_inner.height = (int)wsize.y;			
		}
		
		wsize = wsize + Vector2.one * 30f;
		if (_outer) {
			_outer.transform.SetLocalPositionXY(0f, y);
			_outer.width = (int)wsize.x;
			_outer.height = (int)wsize.y;
		}
		
		BoxCollider collider = _gridRoot.collider as BoxCollider;
		if (collider != null) {			
			collider.center = new Vector3(0f, y);
			collider.size = new Vector3(
				wsize.x, wsize.y
			) * 1.3f;
		}
	}
	
	public void SetToTop() {
		var panel = NGUITools.FindInParents<UIDraggablePanel>(this._grid.gameObject);
		Vector2 pos = Vector2.zero;
		// A horizontal list inside a panel that cannot scroll sideways is centred with 0.5. The
		// method requires a UIDraggablePanel among the grid's parents.
		if (_grid.arrangement == UIGrid.Arrangement.Horizontal && !panel.shouldMoveHorizontally) {
			pos.x = 0.5f;			
		}
		panel.relativePositionOnReset = pos;
		panel.ResetPosition();
	}
	
	UIDraggablePanel GetDraggablePanel() {
		return NGUITools.FindInParents<UIDraggablePanel>(this._grid.gameObject);
	}
	
	public void AddItemArray(T[] itemList) {
		foreach (T item in itemList) {
			Add(item);
		}
		
		UpdateGrid();
	}
	
	public GameObject Add(T item) {
		GameObject view = NGUITools.AddChild(_grid.gameObject);
		
		// The default sizer is a cell-sized sprite with alpha 1 of 255, nearly invisible. It gives
		// the view its extent for the collider and the button tween. With useCustomSizer, the
		// layout function must assign _sizer itself.
		if (!useCustomSizer) {
			var sizer = NGUITools.AddWidget<UISlicedSprite>(view);
			sizer.gameObject.name = "sizer";
			sizer.atlas = PlatformUI.Instance.platformAtlas;
			sizer.spriteName = "white";		
			sizer.color = new Color32(0, 0, 0, 1);
			
			sizer.width = (int)_grid.cellWidth;
			sizer.height = (int)_grid.cellHeight;
			sizer.depth = 3;
			sizer.MakePixelPerfect();
			
			_sizer = sizer;
		}

		bool clickable = false;
		// SetLayoutFunc must have been called before the first Add.
		_layoutFunc(item, view, out clickable);
		if (clickable) {
			var button = view.AddComponent<UIButton>();
			button.pressed = new Color32(75,75,75, 255);
			if (_sizer != null)
				button.tweenTarget = _sizer.gameObject;
		}

		// Added after layout so the collider is fitted to the widgets the layout created.
		NGUITools.AddWidgetCollider(view);
		view.AddComponent<UIDragPanelContents>();
		
		_itemList.Add(new Entry(item, view));
		return view;
	}
		
	public void RemoveByModel(T m) {
		// Models are matched with Equals; removal does not relayout the grid.
		var idx = _itemList.FindIndex((item) => item.model.Equals(m));
		
		RemoveAt(idx);
	}
	public void RemoveByView(GameObject v) {
		var idx = _itemList.FindIndex((item) => item.view == v);
		
		RemoveAt(idx);
	}
	void RemoveAt(int idx) {		
		GameObject.Destroy(_itemList[idx].view);
		_itemList.RemoveAt(idx);
	}
	
	public void Clear() {
		// Unity's Destroy takes effect after the current frame, so views linger briefly while the
		// list is already empty.
		_itemList.ForEach((item) => GameObject.Destroy(item.view));
		_itemList.Clear();
	}
	
	public void SetSeparator(UISprite sep) {
		this._separator = sep;
	}
	
	public T GetModelAt(int idx) {
		return _itemList[idx].model;
	}
	
	public GameObject GetViewAt(int idx) {
		return _itemList[idx].view;
	}
	
	public int Count { get { return _itemList.Count; } }
	
	protected void AddHorizontalSeparator(GameObject parent) {
		var horLine = NGUITools.AddWidget<UITiledSprite>(parent);
		horLine.atlas = PlatformUI.Instance.platformAtlas;
		horLine.spriteName = "white";
		horLine.color = new Color32(70, 70, 70, 200);
		// Placed on the bottom edge of a cell centred at the view's origin.
		horLine.transform.SetLocalPositionXY(0, -(_grid.cellHeight / 2f));
		horLine.width = (int)_grid.cellWidth;
		horLine.height = 2;
		horLine.gameObject.name = "separator";
		horLine.MakePixelPerfect();		
	}
	
	/// <summary>
	/// Pairs a model with the view built for it; the list order is the add order.
	/// </summary>
	protected struct Entry {
		public GameObject view;
		public T model;
		
		public Entry(T m, GameObject go) {
			this.model = m;
			this.view = go;
		}
	}
}
