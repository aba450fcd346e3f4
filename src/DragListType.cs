/*
 * Delegate types that take a drag list of components: a coroutine callback, a bool check that also
 * takes a new item, and a change notice.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public delegate System.Collections.IEnumerator DragListCallBack(UnityEngine.Component[] dragList);
public delegate bool DragListCheck(UnityEngine.Component[] dragList , UnityEngine.Component newItem);
public delegate void DragListChange(UnityEngine.Component[] dragList);
