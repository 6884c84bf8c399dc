/*
 * Settings asset holding one ManagerInfo entry per lives manager, each with an identifier, two
 * target times, the life maximum, the free refill count and two messages, matching LivesManager's
 * constructor parameters.
 */
using System;
using QUADETRA.QUADETRAUtils;

namespace QUADETRA.Lives
{
    public class LivesSettings : SettingsObject<LivesSettings>
	{
        [Serializable]
        public struct ManagerInfo
        {
            public bool foldout;

            public string managerIdentifier;

            public int lifeTargetTime;

            public int extraLifeTargetTime;

            public int maxNumberOfLives;

            public int numberOfFreeRefills;

            public string nextLifeMessage;

            public string fullLivesMessage;
        }

		public int numberOfManagers;

        public ManagerInfo[] managersInfo;
	}
}
