// Stand-in for Unity's engine: UnityEngine.SceneManagement (the game has one scene, index 0).
namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public int buildIndex
        {
            get { return 0; }
        }
    }

    public static class SceneManager
    {
        public static Scene GetActiveScene()
        {
            return new Scene();
        }
    }
}
