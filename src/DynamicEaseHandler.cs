/*
 * Signature of an easing function from normalized time to progress.
 */
using UnityEngine;

public delegate float DynamicEaseHandler(float pTime);
