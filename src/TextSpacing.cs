/*
 * The spacing between the characters of a Text, which the site names set by their length.
 */
using UnityEngine;

public class TextSpacing : MonoBehaviour
{
    public float _textSpacing;
}
