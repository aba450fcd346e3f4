/*
 * Delegate type for a callback that receives an edit box's text string.
 */
using UnityEngine;

public delegate void EditBoxCallback(string text);
