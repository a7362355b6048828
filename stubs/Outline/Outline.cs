// Stand-in for the third-party outline effect component (a renderer effect: not rebuilt): keeps its colour and width.
using UnityEngine;

public class Outline : MonoBehaviour
{
    public Color OutlineColor { get; set; } = Color.white;

    public float OutlineWidth { get; set; } = 2f;
}
