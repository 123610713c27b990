/*
 * Builds a draggable NGUI table of rows from mDataList. CreateDragableList must run first: it
 * loads the prototype, makes the parent draggable and creates the group_list table.
 * CreateDragableListElems then rebuilds one TElem per data item and gives each row its own drag
 * and click handlers. OnShow lays the table out and activates the rows. A click selects the
 * clicked row and deselects all the others.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class DragableList<TElemData, TElem> where TElem : DragableElem<TElemData>, new() {
	/// <summary>
	/// Copied into UITable.columns only when CreateDragableList runs, so later changes do not reach
	/// the table.
	/// </summary>
	public int columeCount = 1;
	
	/// <summary>
	/// Resources path of the row prefab. If nothing loads, each row is an empty GameObject named
	/// group_ plus its index.
	/// </summary>
	public string prototypeResName = string.Empty;
	
	protected Transform group_list;
	
	protected GameObject prototype;
	
	public List<TElemData> mDataList = new List<TElemData>();
	protected List<DragableElem<TElemData>> mElemList = new List<DragableElem<TElemData>>();
	
	private UITable uiTable;
	
	private bool bSelectAble = true;
	
	public void SetSelected (int index, bool val)
	{
		mElemList[index].SetSelected(val);
	}
	
	public void CreateDragableList(Transform parent) {
		prototype = Resources.Load(prototypeResName) as GameObject;
		
		UIDragObject dg = parent.gameObject.AddComponent<UIDragObject>();
		// Scale (0,1,0) limits dragging to the y axis.
		dg.scale = new Vector3(0, 1, 0);
		dg.scrollWheelFactor = 1;
		dg.restrictWithinPanel = true;
		
		GameObject _tempgrouplist = new GameObject("group_list");
		_tempgrouplist.transform.parent = parent.transform;
		
		uiTable = _tempgrouplist.AddComponent<UITable>();
		uiTable.columns = columeCount;
		uiTable.sorted = true;
		uiTable.keepWithinPanel = true;
		uiTable.hideInactive = true;
		
		group_list = _tempgrouplist.transform;
		// Dragging the parent moves the table rather than the parent.
		dg.target = group_list;
		group_list.localScale = new Vector3(1, 1, 1);
	}
	
	public void CreateDragableListElems()
	{
		// Old rows are destroyed first, so calling this again after mDataList changes replaces
		// every row.
		foreach(DragableElem<TElemData> elem in mElemList) {
			UnityEngine.Object.DestroyObject(elem.uiObject.gameObject);
		}

		mElemList.Clear();
		foreach (TElemData data in mDataList) {
			DragableElem<TElemData> elem = new TElem();
			elem.data = data;
			mElemList.Add(elem);
		}
		
		int i = 0;
		foreach(DragableElem<TElemData> elem in mElemList) {
			GameObject _tempgroup;
			if (prototype == null) {
				_tempgroup = new GameObject("group_" + i);
			} else {
				_tempgroup = (GameObject)GameObject.Instantiate(prototype);
			}
			
			_tempgroup.transform.parent = group_list;
			_tempgroup.transform.localPosition = new Vector3(0, 0, 0);
			_tempgroup.transform.localScale = new Vector3(1, 1, 1);
			
			// InitElem must come before Alpha, because Alpha reads the uiObject that InitElem
			// sets.
			elem.InitElem(_tempgroup);
			elem.Alpha = 1;
			
			// Each row also drags group_list, so dragging on a row scrolls the whole list.
			UIDragObject dg = _tempgroup.AddComponent<UIDragObject>();
			dg.target = group_list;
			dg.scale = new Vector3(0, 1, 0);
			dg.scrollWheelFactor = 1;
			dg.restrictWithinPanel = true;
			
			UITouchClick click = UIToolkits.AddChildComponentMouseTouch(_tempgroup, OnClick);
			click.UserState = elem;
			
			UIToolkits.AddChildComponentMouseHover(_tempgroup, OnHover);
			
			elem.OnDataUpdate();
			
			++i;
		}
	}
	
	public void OnShow() {
		uiTable.Reposition();
		
		foreach(DragableElem<TElemData> elem in mElemList) {
			elem.uiObject.gameObject.SetActiveRecursively(true);
		}
	}
	
	protected void OnClick(object sender, UITouchClick.ClickArgs args) {
		
		if (bSelectAble) {
			foreach(DragableElem<TElemData> elem in mElemList) {
				// Rows are matched by GameObject identity against the sender.
				if (elem.uiObject.gameObject == (sender as GameObject)) {
					elem.SetSelected(true);
				} else {
					elem.SetSelected(false);
				}
			}
		}
	}
	
	protected void OnHover(object sender, UIMouseHover.HoverArgs args) {
		
	}
}
