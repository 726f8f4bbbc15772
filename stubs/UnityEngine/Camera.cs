// Stand-in for the Unity engine (UnityEngine.CoreModule): an orthographic Camera and GeometryUtility's frustum test,
// with real math (aspect 16:9).
using System.Linq;

namespace UnityEngine
{
	public class Camera : Behaviour
	{
		internal const float aspect = 16f / 9f;
		public float orthographicSize = 5f;

		public static Camera main
		{
			get
			{
				return Engine.SceneObjects().Where(go => go.tag == "MainCamera" && go.activeInHierarchy)
					.Select(go => go.GetComponent<Camera>()).FirstOrDefault(c => c != null && c.enabled);
			}
		}
	}

	public static class GeometryUtility
	{
		/// <summary>Left, right, bottom, top, near, far: normals point inside the view.</summary>
		public static Plane[] CalculateFrustumPlanes(Camera camera)
		{
			Vector3 c = camera.transform.position;
			float h = camera.orthographicSize, w = h * Camera.aspect;
			return new[]
			{
				new Plane(new Vector3(1, 0, 0), -(c.x - w)), new Plane(new Vector3(-1, 0, 0), c.x + w),
				new Plane(new Vector3(0, 1, 0), -(c.y - h)), new Plane(new Vector3(0, -1, 0), c.y + h),
				new Plane(new Vector3(0, 0, 1), -(c.z + 0.3f)), new Plane(new Vector3(0, 0, -1), c.z + 1000f),
			};
		}

		public static bool TestPlanesAABB(Plane[] planes, Bounds bounds)
		{
			foreach (Plane p in planes)
			{
				// the box corner furthest along the normal must lie on the inner side
				Vector3 n = p.normal, e = bounds.extents, c = bounds.center;
				float reach = c.x * n.x + c.y * n.y + c.z * n.z + System.Math.Abs(e.x * n.x) + System.Math.Abs(e.y * n.y) + System.Math.Abs(e.z * n.z);
				if (reach + p.distance < 0) return false;
			}
			return true;
		}
	}
}
