using UnityEngine;

namespace QUADETRA.QUADETRAUtils
{
    /// <summary>
    /// A component of type T on its own GameObject, made at first use and kept across scene loads.
    /// </summary>
    public class SingletonGO<T> : MonoBehaviour where T : Component
    {
        private static T instance;

        public static T Instance
        {
            get
            {
                if (instance == null)
                {
                    GameObject go = new GameObject(typeof(T).Name);
                    DontDestroyOnLoad(go);
                    instance = go.AddComponent<T>();
                }
                return instance;
            }
        }

        protected virtual void OnApplicationQuit()
        {
        }
    }
}
