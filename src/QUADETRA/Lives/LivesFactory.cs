/*
 * Builds the lives managers once from the settings asset and hands them out by identifier. The
 * static constructor runs on first use of the class: it looks up the clip shader, touches the
 * controller singleton so it exists, then calls Create.
 */
using UnityEngine;

using QUADETRA.QUADETRAUtils;

namespace QUADETRA.Lives
{
    public static class LivesFactory
    {
        private static bool init = false;
        private static LivesSettings livesSettings;
        private static LivesManager[] livesManagers;

        private static Shader clipAreaShader;

        static LivesFactory()
        {
            clipAreaShader = Shader.Find("Sprites/ClipArea");
            _ = LivesController.Instance;
            Create();
        }

        static void Create()
        {
            if (init)
            {
                Debug.LogError("Managers already created, returning");
                return;
            }

            livesSettings = LivesSettings.Instance;
            // The array keeps one slot per configured entry, so indexes match managersInfo;
            // managersInfo must hold at least numberOfManagers entries, or indexing past its end
            // throws.
            livesManagers = new LivesManager[livesSettings.numberOfManagers];

            int i, amount = 0;
            for (i = 0; i < livesSettings.numberOfManagers; ++i)
            {
                // Entries with no identifier are skipped and leave a null slot; with 3 entries and
                // the second one blank, slots 0 and 2 hold managers and amount ends at 2.
                if(string.IsNullOrEmpty(livesSettings.managersInfo[i].managerIdentifier) == true)
                {
                    continue;
                }

                amount++;

                LivesSettings.ManagerInfo info = livesSettings.managersInfo[i];
                livesManagers[i] = new LivesManager(info.managerIdentifier,
                                                    info.lifeTargetTime,
                                                    info.extraLifeTargetTime,
                                                    info.maxNumberOfLives,
                                                    info.numberOfFreeRefills,
                                                    info.nextLifeMessage,
                                                    info.fullLivesMessage);
            }

            // When nothing was created, init stays false, though the array stays allocated with
            // only null slots.
            if (amount == 0)
            {
                Debug.LogError("Unable to create any managers!");
                return;
            }

            init = true;
            Debug.Log("Created " + amount + " managers sucessfully!");
        }

        /// <summary>
        /// Compares the enum member's name with each manager's identifier string, skipping null
        /// slots, and returns null when none matches.
        /// </summary>
        public static LivesManager Get(LivesIdentifiers identifier)
        {
            for(int i = 0; i < livesManagers.Length; ++i)
            {
                if(livesManagers[i] != null && livesManagers[i].identifier == identifier.ToString())
                {
                    return livesManagers[i];
                }
            }

            return null;
        }

        public static Shader GetShader()
        {
            return clipAreaShader;
        }
    }
}
