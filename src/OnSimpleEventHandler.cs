/*
 * An event callback with no arguments and no result.
 */
using UnityEngine;

public delegate void OnSimpleEventHandler();
