using UnityEngine;
using UnityEngine.UI;

namespace MelriTro
{
    /// <summary>
    /// This is a simple class to open scenes.
    /// It exists so that we can open scenes using the Unity animation event system.
    /// </summary>
    public class SceneOpener : MonoBehaviour
    {
        /// <summary>
        /// This must be set to a real scene name in the Inspector.
        /// </summary>
        public string scene = "<Insert scene name>";
        public float duration = 1;
        public Color color = Color.black;
        protected void Start()
        {
        }

        // Load the scene with a transition.
        public virtual void OpenScene()
        {
            // duration and color are handed to Transition unchanged.
            Transition.LoadLevel(scene, duration, color);
        }

    }
}
