/*
 * Switches to target_scene with the default transition when Escape is pressed. It listens to
 * KeyListener only while enabled, and Action can also be called directly.
 */
using UnityEngine;
using FenveFen;

public class SwitchBackToScene : MonoBehaviour {

    public Scenes target_scene;

    void OnEnable()
    {
        KeyListener.OnKeyPressed += ProcessKey;
    }

    void OnDisable()
    {
        KeyListener.OnKeyPressed -= ProcessKey;
    }

    public void ProcessKey(KeyCode key)
    {
        if (key == KeyCode.Escape)
            Action();
    }

    public void Action()
    {
        SceneLoader.Instance.SwitchToScene(target_scene, SceneLoader.TransitionMethod.Default);
    }
	
}
