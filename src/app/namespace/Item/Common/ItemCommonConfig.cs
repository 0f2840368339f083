/*
 * Defines item category codes, each fixed to an explicit integer value.
 */
namespace Item.Common
{
    public class ItemCommonConfig
    {
        public enum EItemCategoryType
        {
            Other = 0,
            Coin = 1,
            Pass = 2,
            Time = 3,
            Pet = 4,
            Party = 5,
        };
    }
}
