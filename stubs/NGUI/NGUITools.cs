// Stands in for NGUI's NGUITools: nothing loads in the background here, and a layer's camera is the first scene camera on it.
using UnityEngine;

public static class NGUITools
{
    public static bool IsLoading { get { return false; } }

    public static Camera FindCameraForLayer(int layer)
    {
        foreach (var cam in Camera.allCameras) if (cam.gameObject.layer == layer) return cam;
        return null;
    }
}
