/*
 * One transition's state, created and advanced by GTransitions: cached target components, start
 * and end values, timing and callbacks.
 */
using UnityEngine;
public class GThread
{
    public GameObject obj;
    public Transform transform;
    public SpriteRenderer renderer;
    public GThreadParams from;
    public GThreadParams to;

    public int id;
    public float duration;
    public float delay;
    /// <summary>
    /// Seconds elapsed since creation, delay included.
    /// </summary>
    public float time;
    public bool pause;

    public TRANSITION_TYPE type;

    public Callback onStart;
    public Callback onEnd;
}
