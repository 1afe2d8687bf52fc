/*
 * Singleton subclass that declares no fields or methods of its own.
 */
using System;
using UnityEngine;
using Random = UnityEngine.Random;

public class UiDataManager : Singleton<UiDataManager>
{
}
