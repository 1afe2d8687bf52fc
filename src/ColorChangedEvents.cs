/*
 * Event types that carry a Color or three floats to listeners.
 */
using System;
using UnityEngine;
using UnityEngine.Events;

[Serializable]
public class ColorChangedEvent : UnityEvent<Color>
{
}

public class HSVChangedEvent : UnityEvent<float, float, float>
{
}
