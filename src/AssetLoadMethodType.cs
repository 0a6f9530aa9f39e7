/*
 * Callback type that receives the GameObject once an asynchronous bundle load finishes.
 */
using UnityEngine;

public delegate void AsyncLoadBundleCallback(GameObject go);
