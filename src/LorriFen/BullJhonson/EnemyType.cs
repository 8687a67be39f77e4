/*
 * The three bull fighter kinds, followed by a count member.
 */
namespace LorriFen.BullJhonson
{
    public enum EnemyType
    {
        BULL_FIGHTER_1,
        BULL_FIGHTER_2,
        BULL_FIGHTER_3,

        /// <summary>
        /// Length equals 3 only while it stays the last member.
        /// </summary>
        Length
    }
}
