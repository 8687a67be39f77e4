/*
 * The four attitudes an enemy can take. NONE is 0, so it is the default.
 */
namespace LorriFen.BullJhonson
{
    public enum EnemyAttitude
    {
        NONE,
        PASSIVE,
        AGGRESIVE,
        DUMMY
    }
}
