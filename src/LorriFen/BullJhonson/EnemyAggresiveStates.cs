/*
 * Lists the states of the aggressive enemy behaviour, from appearing through chasing, attacking
 * and being hurt to getting up.
 */
namespace LorriFen.BullJhonson
{
    public enum EnemyAggresiveStates
    {
        /// <summary>
        /// NONE is 0, so an unset field of this type reads NONE.
        /// </summary>
        NONE,
        APPEAR,
        IDLE,
        CHASE,
        TURN,
        DODGE,
        DODGE_FRONT,
        DODGE_BACK,
        FALLING,
        LANDING,
        DEFY,
        TAUNT,
        SHORT_ATTACK,
        MEDIUM_ATTACK,
        LONG_ATTACK_START,
        LONG_ATTACK_END,
        AIR_ATTACK,
        DUMMY_WAIT,
        RAISED,
        CAUGHT,
        ESCAPE_FROM_GRAB,
        LIGHT_HURT,
        STRONG_HURT_1,
        STRONG_HURT_2,
        DASH_HURT_1,
        DASH_HURT_2,
        GET_UP_1,
        GET_UP_2,
        IDLE_TO_BACK,
        TRANSITION_TO_VICTORY
    }
}
