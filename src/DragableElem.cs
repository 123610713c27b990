/*
 * Base row for a draggable list that holds one data item and its UI transform, with selection and
 * data-refresh hooks for subclasses.
 */
using UnityEngine;
using System;

public class DragableElem<TElemData> {
	public TElemData data;
	public Transform uiObject;
	
	public virtual void InitElem(GameObject instance) {
		uiObject = instance.transform;
	}
	
	public virtual void SetSelected(bool val) {
	}
	
	public virtual void OnDataUpdate() {
	}
	
	public float Alpha {
		set{
			UIWidget[] widgets = uiObject.GetComponentsInChildren<UIWidget>();
			if (widgets != null)
			{
				// Changes only the alpha channel of each child widget's color. It reads uiObject,
				// so InitElem must run first.
				Array.ForEach(widgets, w => {Color c = w.color;
					c.a = value;
					w.color = c;
				});
			}
			
		}
	}
}
