/*
 * Maps scene numbers to Resources paths of LWF animation prefabs. A second table, for the Dalsanix
 * story, differs from the first only at INTERIOR_MISSION, where it names the farm animation
 * instead of the interior one.
 */
using System.Collections.Generic;

namespace LWFAnimation
{
    public class LWFAnimationConfig
    {
        private static readonly IDictionary<int, string> objLWFList = new Dictionary<int, string>()
        {
            {(int)Scenes.INTERIOR_MISSION, "LWFAnimation/InteriorMissionAnimation"},
            {(int)Scenes.STORY_MISSION_PASSED, "LWFAnimation/MissionClearAnimation"},
            {(int)Scenes.AVATAR_MISSION, "LWFAnimation/AvatarMissionAnimation"},
            {(int)Scenes.FES_1ST_STORY_MISSION_PASSED, "LWFAnimation/MissionClearAnimation"}

        };

        private static readonly IDictionary<int, string> objDalsanixLWFList = new Dictionary<int, string>()
        {
            {(int)Scenes.INTERIOR_MISSION, "LWFAnimation/FarmMissionAnimation"},
            {(int)Scenes.STORY_MISSION_PASSED, "LWFAnimation/MissionClearAnimation"},
            {(int)Scenes.AVATAR_MISSION, "LWFAnimation/AvatarMissionAnimation"},
            {(int)Scenes.FES_1ST_STORY_MISSION_PASSED, "LWFAnimation/MissionClearAnimation"}
            
        };

        /// <summary>
        /// Looks the scene up in the table. For example, (int)Scenes.AVATAR_MISSION gives
        /// LWFAnimation/AvatarMissionAnimation, and any scene not in the table gives null, so
        /// callers must check the result before loading.
        /// </summary>
        public static string GetLWFResourcePath(int scene)
        {
            string path = null;

            if (objLWFList.ContainsKey(scene))
            {
                path = objLWFList[scene];
            }

            return path;
        }

        public static string GetDalsanixLWFResourcePath(int scene)
        {
            string path = null;

            if (objDalsanixLWFList.ContainsKey(scene))
            {
                path = objDalsanixLWFList[scene];
            }

            return path;
        }
    }
}
