/*
 * Caches the attached Camera when enabled and calls UpdateScale every frame. The mesh and the
 * no-black-lines flag come from the editor.
 */
using UnityEngine;
namespace Utils.RenderUtils
{
    /// <summary>
    /// The attribute guarantees a Camera, so GetComponent in OnEnable finds one.
    /// </summary>
    [RequireComponent(typeof(Camera))]
    public class SetFullScreenSizeMesh : MonoBehaviour
    {
        [SerializeField] MeshFilter _mesh;
        Camera _camera;
        public bool FullScreenWithNoBlackLines;
        void OnEnable()
        {
            _camera = this.GetComponent<Camera>();

        }

        void UpdateScale()
        {
        }

        private void Update()
        {
            UpdateScale();
        }
    }
}
