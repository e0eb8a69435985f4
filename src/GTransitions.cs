/*
 * Runs simple per-frame tweens of position, z rotation, scale and sprite colour for GameObjects.
 * To records each request as a GThread with a fresh id and snapshots the object's current value as
 * the start; Update, which the game must call once per frame after Init, advances time,
 * interpolates linearly and writes the result. Finished transitions are removed in a second pass,
 * and their onEnd callbacks are collected and run at the end of that same Update. Cancel,
 * CancelThread, CompleteThread and PauseThread act on the shared thread list by id or by object.
 */
using UnityEngine;
using System.Collections.Generic;
public enum TRANSITION_TYPE { POSITION, ROTATION, SCALE, COLOR };

public static class GTransitions
{
    /// <summary>
    /// Null until Init runs, so every other method needs Init first.
    /// </summary>
    static List<GThread> threads;
    /// <summary>
    /// onEnd callbacks gathered during Update and run once the thread list is settled.
    /// </summary>
    static List<Callback> callbacks;
    /// <summary>
    /// Last id handed out; To pre-increments it, so the first transition gets 1, and Init and
    /// Release reset it to 0.
    /// </summary>
    static int id;

    /// <summary>
    /// Инициализация анимации. Всегда в начале
    /// </summary>
    public static void Init()
    {
        threads = new List<GThread>();
        callbacks = new List<Callback>();
        id = 0;
    }

    /// <summary>
    /// Очишение памяти. Всегда вконце
    /// </summary>
	public static void Release()
    {
        // Drops all transitions without running their callbacks; the lists stay allocated, so no
        // second Init is needed.
        threads.Clear();
        callbacks.Clear();
        id = 0;
    }
    /// <summary>
    /// Отменяет все анимации, привязанные к указанному GameObject
    /// </summary>
    public static bool CancelThread( GameObject obj )
    {
        bool res = false;

        // Walks backwards so RemoveAt does not shift entries still to be checked.
        for (int i = threads.Count - 1; i >= 0; i--)
        {
            GThread thread = threads[i];
            if (thread.obj == obj)
            {
                threads.RemoveAt(i);
                res = true;
            }
        }

        return res;
    }

    public static bool CompleteThread(GameObject obj)
    {
        bool res = false;

        for (int i = threads.Count - 1; i >= 0; i--)
        {
            GThread thread = threads[i];
            if (thread.obj == obj)
            {
                // Only moves the clock to the end; the next Update then applies the target value
                // and queues onEnd.
                thread.time = thread.duration + thread.delay;
                res = true;
            }
        }

        return res;
    }

    public static void PauseThread(GameObject obj, bool pause)
    {
        for (int i = threads.Count - 1; i >= 0; i--)
        {
            GThread thread = threads[i];
            if (thread.obj == obj)
            {
                // A paused thread is skipped by Update: its time does not advance and it is not
                // removed.
                thread.pause = pause;
            }
        }
    }

    /// <summary>
    /// Отменяет анимацию по её id
    /// </summary>
	public static bool Cancel( int id )
    {
        bool res = false;

        for (int i = threads.Count - 1; i >= 0; i--)
        {
            GThread thread = threads[i];
            if (thread.id == id)
            {
                // Removing a thread here skips its onEnd callback.
                threads.RemoveAt(i);
                res = true;
            }
        }

        return res;
    }

    /// <summary>
    /// Создает анимацию
    /// </summary>
	public static void To ( GameObject obj, float duration, float delay, GThreadParams transform, TRANSITION_TYPE type, Callback onStart, Callback onEnd)
    {
        id++;

        GThread thread = new GThread();
        thread.obj = obj;
        thread.transform = obj.transform;
        // Null for objects without a SpriteRenderer; only COLOR transitions read it.
        thread.renderer = obj.GetComponent<SpriteRenderer>();
        thread.id = id;
        thread.time = 0;
        thread.duration = duration;
        thread.delay = delay;
        thread.type = type;
        thread.onStart = onStart;
        thread.onEnd = onEnd;
        // The caller's GThreadParams is held by reference and becomes the exact final value in
        // Update.
        thread.to = transform;
        thread.pause = false;

        // Only the field matching type is captured from the object; the others stay at their
        // defaults and are never read.
        thread.from = new GThreadParams();
        if (type == TRANSITION_TYPE.POSITION)
        {
            thread.from.position = thread.transform.position;
        }
        else if (type == TRANSITION_TYPE.ROTATION)
        {
            // Euler z comes back in the 0 to 360 range and Lerp goes the numeric way, so from 350
            // to 10 it turns back through 180 rather than 20 degrees forward.
            thread.from.rotation = thread.transform.rotation.eulerAngles.z;
        }
        else if (type == TRANSITION_TYPE.SCALE)
        {
            thread.from.scale = thread.transform.localScale;
        }
        else if (type == TRANSITION_TYPE.COLOR)
        {
            thread.from.color = thread.renderer.color;
        }

        threads.Add(thread);
    }

    /// <summary>
    /// Отрисовывает кадр
    /// </summary>
    public static void Update()
    {
        for (int i = threads.Count - 1; i >= 0; i--)
        {
            GThread thread = threads[i];

            if (thread.pause)
                continue;

            // A destroyed Unity object compares equal to null, so its transitions are dropped here
            // without onEnd.
            if (thread.obj == null)
            {
                Debug.Log("WARNING: Transition object with id '" + thread.id + "' doesn`t exist!");
                // Removes only the current index, which is safe while walking backwards.
                Cancel(thread.id);
                continue;
            }

            thread.time += Time.deltaTime;
            // Strictly greater: with delay 0.5, nothing is applied until time passes 0.5.
            if (thread.time > thread.delay)
            {
                // Fires once, on the first frame past the delay, then is cleared so it cannot
                // repeat.
                if (thread.onStart != null)
                {
                    thread.onStart();
                    thread.onStart = null;
                }

                GThreadParams tr = new GThreadParams();

                // Snaps to the exact target so a long frame cannot overshoot; with duration 0 this
                // branch is taken on the first frame past the delay, so the divisions below never
                // see zero.
                if (thread.time >= thread.duration + thread.delay)
                {
                    tr = thread.to;
                }
                else if (thread.type == TRANSITION_TYPE.POSITION)
                {
                    // Fraction of the active part: with delay 0.5, duration 2 and time 1.5 it is
                    // (1.5 - 0.5) / 2 = 0.5.
                    tr.position = Vector2.Lerp(thread.from.position, thread.to.position, (thread.time - thread.delay) / thread.duration);
                }
                else if (thread.type == TRANSITION_TYPE.ROTATION)
                {
                    tr.rotation = Mathf.Lerp(thread.from.rotation, thread.to.rotation, (thread.time - thread.delay) / thread.duration);
                }
                else if (thread.type == TRANSITION_TYPE.SCALE)
                {
                    tr.scale = Vector2.Lerp(thread.from.scale, thread.to.scale, (thread.time - thread.delay) / thread.duration);
                }
                else if (thread.type == TRANSITION_TYPE.COLOR)
                {
                    tr.color = Color.Lerp(thread.from.color, thread.to.color, (thread.time - thread.delay) / thread.duration);
                }

                if (thread.type == TRANSITION_TYPE.POSITION)
                {
                    // z is kept from the transform, since only x and y are animated.
                    thread.transform.position = new Vector3(tr.position.x, tr.position.y, thread.transform.position.z);
                }
                else if (thread.type == TRANSITION_TYPE.ROTATION)
                {
                    // Any x and y rotation is overwritten with zero.
                    thread.transform.rotation = Quaternion.Euler(new Vector3(0, 0, tr.rotation));
                }
                else if (thread.type == TRANSITION_TYPE.SCALE)
                {
                    thread.transform.localScale = new Vector3(tr.scale.x, tr.scale.y, thread.transform.localScale.z);
                }
                else if (thread.type == TRANSITION_TYPE.COLOR)
                {
                    thread.renderer.color = tr.color;
                }
            }

        }

        // A second pass, so a finished transition has had its target applied this frame before it
        // is removed. A paused one waits, so one completed while paused ends once resumed.
        for (int i = threads.Count - 1; i >= 0; i--)
        {
            GThread thread = threads[i];

            if (!thread.pause && thread.time >= thread.duration + thread.delay)
            {
                if (thread.onEnd != null)
                {
                    // Deferred, so a callback that starts or cancels transitions does not alter
                    // the list during this walk.
                    callbacks.Add(thread.onEnd);
                }
                threads.RemoveAt(i);
            }
        }


        // Threads were visited backwards, so walking this list backwards runs callbacks in the
        // threads' list order.
        for (int i = callbacks.Count - 1; i >= 0; i--)
        {
            Callback cb = callbacks[i];
            if(cb != null)
                cb();
        }
        callbacks.Clear();
    }
}
