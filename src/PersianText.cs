using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A UI text for Persian strings. persianText keeps the string as written, so callers can fill
/// placeholders such as "X" in it and show the result again.
/// </summary>
public class PersianText : Text
{
    public string persianText;

    public void SetPersianText(string value)
    {
        persianText = value;
        text = value;
    }
}
