/*
 * Keeps the mate search results, a condition type and a sort type in a MonoBehaviour whose
 * GameObject persists across scene loads, so one scene can set them and a later scene can read
 * them back through the getters. OnLevelWasLoaded keeps the object only when scene 5, 38, 43 or 36
 * loads and destroys it for any other index, which also discards the stored values.
 */
using System.Collections;
using Dalsanix.Mate;

namespace Dalsanix.Mate
{
    /// <summary>
    /// 仲間誘致見学に行くときに探してきたデータを保持しておく
    /// </summary>
    public class TrialVisitData : UnityEngine.MonoBehaviour
    {
        private IDictionary mateSearchData;
        private int conditionType = 0;

        /// <summary>
        /// The defaults are condition 0 and sort 6 until the setters are called.
        /// </summary>
        private int sortType = 6;

        void Awake()
        {
            UnityEngine.Object.DontDestroyOnLoad(this.gameObject);
        }

        // Use this for initialization
        void Start()
        {
        }

        // Update is called once per frame
        void Update()
        {
        }

        void OnLevelWasLoaded(int sceneLevel)
        {
            switch (sceneLevel)
            {
                case 5:
                    break;
                case 38:
                    break;
                case 43:
                    break;
                case 36:
                    break;
                default:
                    UnityEngine.Object.Destroy(this.gameObject);
                    break;
            }
        }

        public void SetMateSearchData(IDictionary mateData)
        {
            this.mateSearchData = mateData;
        }

        public IDictionary GetMateSearchData()
        {
            return this.mateSearchData;
        }

        public void SetConditionType(int type)
        {
            this.conditionType = type;
        }

        public int GetConditionType()
        {
            return this.conditionType;
        }

        public void SetSortType(int type)
        {
            this.sortType = type;
        }

        public int GetSortType()
        {
            return this.sortType;
        }
    }
}
