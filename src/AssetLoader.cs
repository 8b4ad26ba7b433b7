using UnityEngine;

/// <summary>
/// A named asset in the managers' lists; callers look an entry up by name and take its asset as
/// the type they need.
/// </summary>
[System.Serializable]
public class AssetLoader
{
    public string name;
    public Object asset;

    /// <summary>
    /// Null when the asset is not a T.
    /// </summary>
    public T GetAsset<T>() where T : Object
    {
        return asset as T;
    }
}
