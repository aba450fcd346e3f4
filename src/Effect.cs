/*
 * Parameterless end callbacks for effects and stories, plus an end event that takes a Unity
 * Object.
 */
using UnityEngine;

public delegate void EffectEndCallback();
public delegate void StoryCallback();
public delegate void EndEvent(UnityEngine.Object obj);
