// Stand-in for Unity's UnityEngine.SceneManagement: scenes by build index, loaded by Engine.
using System.Linq;

namespace UnityEngine
{
    // Its progress rises to 0.9 over a few frames; then the scene switches and it is done.
    public class AsyncOperation
    {
        public float progress;
        public bool isDone;
        internal int index;
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public int buildIndex;

        public GameObject[] GetRootGameObjects()
        {
            return Engine.objects.Where(g => g.transform.parent == null).ToArray();
        }
    }

    public static class SceneManager
    {
        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex)
        {
            Engine.loading = new AsyncOperation { index = sceneBuildIndex };
            return Engine.loading;
        }

        public static Scene GetActiveScene()
        {
            return new Scene { buildIndex = Engine.sceneIndex };
        }
    }
}
