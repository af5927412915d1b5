// Stand-in for Unity's Camera (see README): an orthographic camera looking along +z over the Screen; nothing is drawn.
namespace UnityEngine
{
    public sealed class Camera : Behaviour
    {
        [SerializeField] private float _orthographicSize = 5f;
        [SerializeField] private DepthTextureMode _depthTextureMode;

        /// <summary>The first active, enabled camera on an object tagged "MainCamera".</summary>
        public static Camera main
        {
            get
            {
                foreach (GameObject root in Engine.RootGameObjects())
                {
                    foreach (Camera camera in root.GetComponentsInChildren<Camera>())
                    {
                        if (camera.isActiveAndEnabled && camera.tag == "MainCamera")
                        {
                            return camera;
                        }
                    }
                }
                return null;
            }
        }

        /// <summary>Half the screen height in world units.</summary>
        public float orthographicSize
        {
            get => _orthographicSize;
            set => _orthographicSize = value;
        }

        public DepthTextureMode depthTextureMode
        {
            get => _depthTextureMode;
            set => _depthTextureMode = value;
        }

        /// <summary>A ray along +z from the world point under that screen point.</summary>
        public Ray ScreenPointToRay(Vector3 position)
        {
            Vector3 origin = transform.position;
            float unitsPerPixel = UnitsPerPixel();
            origin.x += (position.x - Screen.width / 2f) * unitsPerPixel;
            origin.y += (position.y - Screen.height / 2f) * unitsPerPixel;
            return new Ray(origin, new Vector3(0f, 0f, 1f));
        }

        /// <summary>Pixels from the screen's bottom left corner; z is the distance in front of the camera.</summary>
        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 camera = transform.position;
            float unitsPerPixel = UnitsPerPixel();
            return new Vector3(
                (position.x - camera.x) / unitsPerPixel + Screen.width / 2f,
                (position.y - camera.y) / unitsPerPixel + Screen.height / 2f,
                position.z - camera.z);
        }

        private float UnitsPerPixel() => _orthographicSize / (Screen.height / 2f);
    }

    [System.Flags]
    public enum DepthTextureMode
    {
        None = 0,
        Depth = 1
    }
}
