/*
 * Check-box result kinds and callbacks; the check-box callback also receives an untyped object
 * parameter.
 */
using UnityEngine;

public delegate void CheckBoxCallback(ECheckBoxResult result, object param);
public delegate void FadeInCallback();

public enum ECheckBoxResult
{
    True,
    False,
    Cancel,
}
