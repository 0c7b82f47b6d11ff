using System.Collections.Generic;

namespace RotorMania
{
    /// <summary>
    /// One logical scene.
    /// </summary>
    public sealed class Scene
    {
        public Camera Camera { get; set; }

        /// <summary>
        /// Gets game objects.
        /// </summary>
        public GameObject[] GameObjects { get { return gameObjects; } }

        /// <summary>
        /// Adds game objects.
        /// </summary>
        public void AddGameObject(GameObject obj)
        {
            // Copies into a new array so any array already returned by GameObjects is left
            // unchanged; each add costs a full copy.
            var list = new List<GameObject>(gameObjects);
            list.Add(obj);
            gameObjects = list.ToArray();
        }

        /// <summary>
        /// Starts empty rather than null, so GameObjects can be enumerated before any add.
        /// </summary>
        private GameObject[] gameObjects = new GameObject[0];
    }
}
