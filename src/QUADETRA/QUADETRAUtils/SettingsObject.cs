using UnityEngine;

namespace QUADETRA.QUADETRAUtils
{
    /// <summary>
    /// A settings asset loaded from Resources under the name of its type.
    /// </summary>
    public class SettingsObject<T> : ScriptableObject where T : SettingsObject<T>
    {
        private static T instance;

        public static T Instance
        {
            get
            {
                if (instance == null)
                    instance = Resources.Load<T>(typeof(T).Name);
                return instance;
            }
        }
    }
}
