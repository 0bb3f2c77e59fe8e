using UnityEngine;

/// <summary>
/// Called by an ObjectPool on each object it spawns.
/// </summary>
public delegate void ActivateDelegate(GameObject go);
