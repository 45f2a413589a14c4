/*
 * Holds the agent's numeric IDs: ink cartridge IDs numbered 0 to 9 in declared order, and part IDs
 * 16 to 18 for three rollers.
 */
namespace PCAgentForSCV7000
{
    /// <summary>
    /// Agent側のID定義
    /// </summary>
    static class Enums
    {
        /// <summary>
        /// インクID（Common.InkInfoDefinition.InkInfoDataSetのPositionと同じ並び）
        /// </summary>
        public enum CartridgeId
        {
            /// <summary>
            /// Starting at 0 keeps each ink's value equal to its index, so C is 0 and V is 9.
            /// </summary>
            C = 0,
            M,
            Y,
            K,
            GY,
            R,
            LM,
            LC,
            W,
            V,
        }

        /// <summary>
        /// パーツID（M01～M03。M04以降は19から続く）
        /// </summary>
        public enum PartsId
        {
            /// <summary>
            /// These three take the fixed values 16, 17 and 18.
            /// </summary>
            FeedRoler = 16,
            CleaningRoler = 17,
            WipingRoler = 18,
        }
    }
}
