/*
 * UI waiting reasons: None is zero, followed by three waiting kinds.
 */
using UnityEngine;
public enum EUIWaiting
{
    None,
    Data,
    Protocol,
    Battle,
};
