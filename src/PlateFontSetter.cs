/*
 * Sizes a TextMesh's font by its text length, indexing fontSizes by character count, also in edit
 * mode.
 */
using UnityEngine;

[ExecuteInEditMode]
public class PlateFontSetter : MonoBehaviour
{

    TextMesh textMesh;
    public int[] fontSizes;

    int lastSize;

    private void Awake()
    {
        textMesh = GetComponent<TextMesh>();
    }

    void Update()
    {
        lastSize = textMesh.text.Length;
        textMesh.fontSize = fontSizes[lastSize];
    }
}
