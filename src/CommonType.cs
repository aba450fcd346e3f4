/*
 * Version-check and resource-load states, whose first members, Normal and None, equal zero.
 */
using UnityEngine;

public enum EVersionState
{
    Normal, 
    GameVersionError, 
    DataVersionError,
};

public enum EResourceState
{
    None,
    Loading,
    Ready,
    Fail,
};
