// Stand-in for Unity's Camera (UnityEngine): the scene's cameras by tag; screen/world conversions are the identity (nothing renders).
using System.Collections.Generic;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        // The first enabled camera on an active object tagged "MainCamera".
        public static Camera main
        {
            get
            {
                foreach (var cam in allCameras)
                    if (cam.CompareTag("MainCamera")) return cam;
                return null;
            }
        }

        // Nothing renders here, so the camera "currently rendering" is the main camera, else the first one.
        public static Camera current
        {
            get
            {
                var cams = allCameras;
                return main ?? (cams.Length > 0 ? cams[0] : null);
            }
        }

        public static Camera[] allCameras
        {
            get
            {
                var list = new List<Camera>();
                foreach (var go in SceneRuntime.Objects())
                {
                    if (!go.activeInHierarchy) continue;
                    foreach (var c in go.m_Components)
                        if (c is Camera cam && cam.enabled && !cam.m_Destroyed) list.Add(cam);
                }
                return list.ToArray();
            }
        }

        public static int allCamerasCount => allCameras.Length;

        public Vector3 WorldToScreenPoint(Vector3 position) => position;

        public Vector3 ScreenToWorldPoint(Vector3 position) => position;
    }
}
