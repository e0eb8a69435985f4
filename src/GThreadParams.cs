/*
 * Start or target values; a transition reads only the field matching its type.
 */
using UnityEngine;

public class GThreadParams
{
    public Vector2 position;
    public Vector2 scale;
    public float rotation;
    public Color color;
}
