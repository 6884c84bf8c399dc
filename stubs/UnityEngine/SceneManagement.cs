// Stand-in for the Unity engine's scene management: a load happens at the end of the frame (Engine builds the scene
// the host registered under that name); AsyncOperation reports when it is done.
namespace UnityEngine
{
    public class AsyncOperation : YieldInstruction
    {
        public bool isDone { get; internal set; }
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        public static void LoadScene(string sceneName)
        {
            Engine.RequestLoad(sceneName, null);
        }

        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            AsyncOperation op = new AsyncOperation();
            Engine.RequestLoad(sceneName, op);
            return op;
        }
    }
}
