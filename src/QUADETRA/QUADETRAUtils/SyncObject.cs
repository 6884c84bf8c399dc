using UnityEngine;

namespace QUADETRA.QUADETRAUtils
{
    /// <summary>
    /// The loaded scene's component of type T, looked up again once the cached one is destroyed.
    /// </summary>
    public static class SyncObject<T> where T : MonoBehaviour
    {
        private static T instance;

        public static T Instance
        {
            get
            {
                if (instance == null)
                    instance = Object.FindObjectOfType<T>();
                return instance;
            }
        }
    }
}
