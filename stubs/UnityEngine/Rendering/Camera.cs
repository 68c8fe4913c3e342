// Stand-in for the Unity engine (UnityEngine): Camera (orthographic, as the game's 2D cameras are).
namespace UnityEngine
{
    // The camera looks along its transform's forward axis; the view is 2 * orthographicSize high
    // and aspect times that wide, centred on the camera's position.
    public class Camera : Behaviour
    {
        [SerializeField] private float m_OrthographicSize = 5f;

        // The first enabled camera tagged "MainCamera" in an active object.
        public static Camera main
        {
            get
            {
                foreach (var go in Engine.AllGameObjects)
                {
                    if (go == null || !go.activeInHierarchy || !go.CompareTag("MainCamera"))
                        continue;
                    var cam = go.GetComponent<Camera>();
                    if (cam != null && cam.enabled)
                        return cam;
                }
                return null;
            }
        }

        public float orthographicSize
        {
            get { return m_OrthographicSize; }
            set { m_OrthographicSize = value; }
        }

        public float aspect
        {
            get { return Screen.height > 0 ? (float)Screen.width / Screen.height : 1f; }
        }

        // x and y from 0 (left, bottom) to 1 (right, top); z is the distance in front of the camera.
        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            Vector3 local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            float halfHeight = m_OrthographicSize;
            float halfWidth = m_OrthographicSize * aspect;
            return new Vector3(local.x / (2f * halfWidth) + 0.5f, local.y / (2f * halfHeight) + 0.5f, local.z);
        }

        // x and y in pixels from the bottom left of the screen; z is the distance in front of the camera.
        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            float halfHeight = m_OrthographicSize;
            float halfWidth = m_OrthographicSize * aspect;
            var local = new Vector3((position.x / Screen.width - 0.5f) * 2f * halfWidth,
                (position.y / Screen.height - 0.5f) * 2f * halfHeight, position.z);
            return transform.position + transform.rotation * local;
        }

        // An orthographic camera's ray starts at the screen point and runs along its forward axis.
        public Ray ScreenPointToRay(Vector3 position)
        {
            return new Ray(ScreenToWorldPoint(position), transform.forward);
        }
    }
}
