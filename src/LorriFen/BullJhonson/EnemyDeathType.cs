/*
 * Ways an enemy can die. There is no NONE member, so ROLLING_1 (0) is the default.
 */
namespace LorriFen.BullJhonson
{
    public enum EnemyDeathType
    {
        ROLLING_1, HEADLESS_1, FATALITY_1, FATALITY_2, FATALITY_3

    }
}
