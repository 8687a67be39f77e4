/*
 * States of the passive enemy behaviour. NONE (0) is the default.
 */
namespace LorriFen.BullJhonson
{
    public enum EnemyPassiveStates
    {
        NONE,
        IDLE,
        PATROL,
        TURN,
        VICTORY
    }
}
