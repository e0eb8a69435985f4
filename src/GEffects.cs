using UnityEngine;

/// <summary>
/// Each helper builds a target in GThreadParams and queues it in GTransitions, so GTransitions.Init
/// must already have run.
/// </summary>
public static class GEffects
{
    /// <summary>
    /// Отменяет все анимации, привязанные к указанному GameObject
    /// </summary>
    /// <param name="obj"></param>
    /// <returns></returns>
    public static bool CancelTransition(GameObject obj)
    {
        // Drops every queued transition for obj where it stands: no snap to the target and no
        // onEnd.
        return GTransitions.CancelThread(obj);
    }
    /// <summary>
    /// Доводит текущую анимацию до конца
    /// </summary>
    /// <param name="obj"></param>
    /// <returns></returns>
    public static bool CompleteTransition(GameObject obj)
    {
        // Moves elapsed time to delay + duration; the target is applied and onEnd fires on the
        // next GTransitions.Update, not during this call.
        return GTransitions.CompleteThread(obj);
    }
    /// <summary>
    /// ставит анимацию на паузу
    /// </summary>
    /// <param name="obj"></param>
    /// <param name="pause"></param>
    public static void PauseTransition(GameObject obj, bool pause)
    {
        // A paused transition gains no time, so a pending delay freezes as well.
        GTransitions.PauseThread(obj, pause);
    }

    /// <summary>
    /// Увеличивает прозрачность объекта
    /// </summary>
    /// <param name="obj">объект</param>
    /// <param name="time">продолжительность анимации</param>
    /// <param name="delay">задержка перед анимацией</param>
    /// <param name="callback">оповещение о конце анимации</param>
    public static void FadeIn(GameObject obj, float time, float delay = 0, Callback onStart = null, Callback onEnd = null)
    {
        // Keeps the current RGB and targets only alpha 1. obj needs a SpriteRenderer; the start
        // colour is read when GTransitions.To runs.
        GThreadParams tr = new GThreadParams();

        SpriteRenderer sr = obj.GetComponent<SpriteRenderer>();
        tr.color = sr.color;
        tr.color.a = 1;

        GTransitions.To(obj, time, delay, tr, TRANSITION_TYPE.COLOR, onStart, onEnd);
    }
    /// <summary>
    /// Уменьшает прозрачность объекта
    /// </summary>
    /// <param name="obj">объект</param>
    /// <param name="time">продолжительность анимации</param>
    /// <param name="delay">задержка перед анимацией</param>
    /// <param name="callback">оповещение о конце анимации</param>
    public static void FadeOut(GameObject obj, float time, float delay = 0, Callback onStart = null, Callback onEnd = null)
    {
        GThreadParams tr = new GThreadParams();

        SpriteRenderer sr = obj.GetComponent<SpriteRenderer>();
        tr.color = sr.color;
        tr.color.a = 0;

        GTransitions.To(obj, time, delay, tr, TRANSITION_TYPE.COLOR, onStart, onEnd);
    }
    /// <summary>
    /// Изменяет прозрачность объекта анимированно
    /// </summary>
    /// <param name="obj">объект</param>
    /// <param name="time">продолжительность анимации</param>
    /// <param name="from">начальная прозрачность</param>
    /// <param name="to">конечная прозрачность</param>
    /// <param name="delay">задержка перед анимацией</param>
    /// <param name="callback">оповещение о конце анимации</param>
    public static void Fade(GameObject obj, float time, float from, float to, float delay = 0, Callback onStart = null, Callback onEnd = null)
    {
        GThreadParams tr = new GThreadParams();

        // The from alpha is written at once, before the delay passes, so the sprite jumps to it
        // straight away.
        SpriteRenderer sr = obj.GetComponent<SpriteRenderer>();
        Color col = sr.color;
        col.a = from;
        sr.color = col;

        tr.color = col;
        tr.color.a = to;

        GTransitions.To(obj, time, delay, tr, TRANSITION_TYPE.COLOR, onStart, onEnd);
    }
    /// <summary>
    /// изменяет цвет объекта анимированно
    /// </summary>
    /// <param name="obj">объект</param>
    /// <param name="time">продолжительность анимации</param>
    /// <param name="from">начальный цвет</param>
    /// <param name="to">конечный цвет</param>
    /// <param name="delay">задержка перед анимацией</param>
    /// <param name="callback">оповещение о конце анимации</param>
    public static void ColorFade(GameObject obj, float time, Color from, Color to, float delay = 0, Callback onStart = null, Callback onEnd = null)
    {
        GThreadParams tr = new GThreadParams();

        SpriteRenderer sr = obj.GetComponent<SpriteRenderer>();
        // from is applied at once, even when a delay is given.
        sr.color = from;

        tr.color = to;

        GTransitions.To(obj, time, delay, tr, TRANSITION_TYPE.COLOR, onStart, onEnd);
    }

    /// <summary>
    /// Перемещает объект по относительным координатам (экранная система координат) анимированно
    /// </summary>
    /// <param name="obj">объект</param>
    /// <param name="time">продолжительность анимации</param>
    /// <param name="dx">смещение по x</param>
    /// <param name="dy">смещение по Y</param>
    /// <param name="delay">задержка перед анимацией</param>
    /// <param name="callback">оповещение о конце анимации</param>
    public static void Move(GameObject obj, float time, float dx, float dy, float delay = 0, Callback onStart = null, Callback onEnd = null)
    {
        // The offset is taken from the position at call time in world units, not from where an
        // earlier queued move will end; z is kept.
        Vector2 pos = obj.transform.position;
        GThreadParams tr = new GThreadParams();

        tr.position.x = pos.x + dx;
        tr.position.y = pos.y + dy;

        GTransitions.To(obj, time, delay, tr, TRANSITION_TYPE.POSITION, onStart, onEnd);
    }

    /// <summary>
    /// Перемещает объект по абсолютным координатам (экранная система координат) анимированно
    /// </summary>
    /// <param name="obj">объект</param>
    /// <param name="time">продолжительность анимации</param>
    /// <param name="x">координата по x</param>
    /// <param name="y">координата по y</param>
    /// <param name="delay">задержка перед анимацией</param>
    /// <param name="callback">оповещение о конце анимации</param>
    public static void MoveTo(GameObject obj, float time, float x, float y, float delay = 0, Callback onStart = null, Callback onEnd = null)
    {
        GThreadParams tr = new GThreadParams();

        // Absolute x and y in world units; the z of the transform is preserved by GTransitions.
        tr.position.x = x;
        tr.position.y = y;

        GTransitions.To(obj, time, delay, tr, TRANSITION_TYPE.POSITION, onStart, onEnd);
    }

    /// <summary>
    /// Поворачивает объект на относительный угол (360 градусов) анимированно
    /// </summary>
    /// <param name="obj">объект</param>
    /// <param name="time">продолжительность анимации</param>
    /// <param name="angle">смещение угла</param>
    /// <param name="delay">задержка перед анимацией</param>
    /// <param name="callback">оповещение о конце анимации</param>
    public static void Rotate(GameObject obj, float time, float angle, float delay = 0, Callback onStart = null, Callback onEnd = null)
    {
        // eulerAngles.z reads in 0..360, so an object at -30° reads as 330, and Rotate by 60
        // tweens linearly from 330 to 390.
        Vector3 rot = obj.transform.rotation.eulerAngles;
        GThreadParams tr = new GThreadParams();

        tr.rotation = rot.z + angle;

        GTransitions.To(obj, time, delay, tr, TRANSITION_TYPE.ROTATION, onStart, onEnd);
    }

    /// <summary>
    /// Поворачивает объект на абсолютный угол (360 градусов) анимированно
    /// </summary>
    /// <param name="obj">объект</param>
    /// <param name="time">продолжительность анимации</param>
    /// <param name="angle">угол</param>
    /// <param name="delay">задержка перед анимацией</param>
    /// <param name="callback">оповещение о конце анимации</param>
    public static void RotateTo(GameObject obj, float time, float angle, float delay = 0, Callback onStart = null, Callback onEnd = null)
    {
        GThreadParams tr = new GThreadParams();

        // The angle is interpolated as a plain number: from 350 to 10 turns 340° backwards, not
        // 20° forwards.
        tr.rotation = angle;

        GTransitions.To(obj, time, delay, tr, TRANSITION_TYPE.ROTATION, onStart, onEnd);
    }

    /// <summary>
    /// Изменяет размер объекта анимированно
    /// </summary>
    /// <param name="obj">объект</param>
    /// <param name="time">продолжительность анимации</param>
    /// <param name="sx">новая ширина</param>
    /// <param name="sy">новая высота</param>
    /// <param name="delay">задержка перед анимацией</param>
    /// <param name="callback">оповещение о конце анимации</param>
    public static void Scale(GameObject obj, float time, float sx, float sy, float delay = 0, Callback onStart = null, Callback onEnd = null)
    {
        GThreadParams tr = new GThreadParams();

        // Absolute localScale for x and y; z is kept as it is.
        tr.scale.x = sx;
        tr.scale.y = sy;

        GTransitions.To(obj, time, delay, tr, TRANSITION_TYPE.SCALE, onStart, onEnd);
    }

    /// <summary>
    /// шоуит объект анимированно (fadeIn)
    /// </summary>
    /// <param name="obj">объект</param>
    /// <param name="time">продолжительность анимации</param>
    /// <param name="callback">оповещение о конце анимации</param>
    public static void ShowItem(GameObject obj, float time = 0, Callback callback = null, bool hierarchy = false)
    {
        if (hierarchy)
        {
            // Includes obj itself and its active children; inactive children are not touched.
            SpriteRenderer[] sprites = obj.GetComponentsInChildren<SpriteRenderer>();
            // With time 0 the alpha is set instantly and callback runs synchronously, before this
            // method returns.
            if (time == 0)
            {
                foreach (SpriteRenderer sprite in sprites)
                {
                    Color col = sprite.color;
                    col.a = 1;
                    sprite.color = col;
                }
                if (callback != null)
                    callback();
            } 
            else
            {
                // called is shared by every sprite's lambda, so callback runs only once, when the
                // first fade ends. All fades share one duration, so they finish in the same
                // Update. With no sprites, callback never runs.
                bool called = false;
                foreach (SpriteRenderer sprite in sprites)
                {
                    Callback cb = () => {
                        if (!called)
                        {
                            if (callback != null)
                                callback();
                            called = true;
                        }
                    };
                    // Each fade starts from alpha 0, so an already visible sprite blinks to
                    // transparent first.
                    Fade(sprite.gameObject, time, 0, 1, 0, null, cb);
                }
            }
        }
        else
        {
            SpriteRenderer sprite = obj.GetComponent<SpriteRenderer>();
            if (time == 0)
            {
                Color col = sprite.color;
                col.a = 1;
                sprite.color = col;
                if (callback != null)
                    callback();
            }
            else
            {
                // sprite.gameObject is obj itself here.
                Fade(sprite.gameObject, time, 0, 1, 0, null, callback);
            }
        }
    }

    /// <summary>
    /// хайдит объект анимированно (fadeOut)
    /// </summary>
    /// <param name="obj">объект</param>
    /// <param name="time">продолжительность анимации</param>
    /// <param name="callback">оповещение о конце анимации</param>
    public static void HideItem(GameObject obj, float time = 0, Callback callback = null, bool hierarchy = false)
    {
        if (hierarchy)
        {
            SpriteRenderer[] sprites = obj.GetComponentsInChildren<SpriteRenderer>();
            // With time 0 every sprite becomes transparent at once and callback runs
            // synchronously.
            if (time == 0)
            {
                foreach (SpriteRenderer sprite in sprites)
                {
                    Color col = sprite.color;
                    col.a = 0;
                    sprite.color = col;
                }
                if (callback != null)
                    callback();
            } 
            else
            {
                // Same once-only rule as ShowItem: callback fires on the first finished fade, and
                // never when there are no sprites.
                bool called = false;

                foreach (SpriteRenderer sprite in sprites)
                {
                    Callback cb = () => {
                        if (!called)
                        {
                            if (callback != null)
                                callback();
                            called = true;
                        }
                    };
                    // Each fade starts from alpha 1, so a hidden sprite flashes fully opaque
                    // first.
                    Fade(sprite.gameObject, time, 1, 0, 0, null, cb);
                }
            }
        }
        else
        {
            SpriteRenderer sprite = obj.GetComponent<SpriteRenderer>();
            if (time == 0)
            {
                Color col = sprite.color;
                col.a = 0;
                sprite.color = col;
                if (callback != null)
                    callback();
            }
            else
            {
                Fade(sprite.gameObject, time, 1, 0, 0, null, callback);
            }
        }
    }

}
