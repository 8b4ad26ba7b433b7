using UnityEngine;

/// <summary>
/// Base of the items a BaseBoard makes from its item prefab.
/// </summary>
public class BaseBoardItem : MonoBehaviour
{
}
