/*
 * Converts between screen and world space with the camera named GUI Camera when one exists,
 * otherwise Camera.main, and derives the world-space edges and size of the screen from the two
 * screen corners. Every property read repeats the camera search.
 */
using UnityEngine;

public static class GetScreen
{
	private static string cameraName = "GUI Camera";

	public static Vector3 ScreenToWorldPoint(Vector3 point)
	{
		Camera gCam = Camera.main;
        // Scans the enabled cameras; if several share the name, the last one found wins.
        for (int i = 0; i < Camera.allCamerasCount; i++)
            if (Camera.allCameras[i].name == cameraName)
                gCam = Camera.allCameras[i];
		// Needs either a camera with that name or one tagged MainCamera, otherwise gCam is null
		// here.
		return gCam.ScreenToWorldPoint(point);
	}

	public static Vector2 WorldToScreenPoint(Vector3 point)
	{
		Camera gCam = Camera.main;
        for (int i = 0; i < Camera.allCamerasCount; i++)
            if (Camera.allCameras[i].name == cameraName)
                gCam = Camera.allCameras[i];
		return gCam.WorldToScreenPoint(point);
	}
	
	public static float left
	{
		get
		{
			// Screen pixel (0,0) is the bottom-left corner, so this is the world x of the left
			// edge.
			return ScreenToWorldPoint(new Vector3(0.0f, 0.0f, 0.0f)).x;
		}
	}
	public static float right
    {
        get
        {
            return ScreenToWorldPoint(new Vector3(Screen.width, Screen.height, 0.0f)).x;
        }
    }
    public static float bottom
    {
        get
        {
            return ScreenToWorldPoint(new Vector3(0.0f, 0.0f, 0.0f)).y;
        }
    }
	public static float top
	{
		get
		{
			return ScreenToWorldPoint(new Vector3(Screen.width, Screen.height, 0.0f)).y;
		}
	}
	
	public static float width
    {
        get
        {
            // For example, left -5 and right 5 give width 10.
            return right - left;
        }
    }
    public static float height
    {
        get
        {
            return top - bottom;
        }
    }
}
