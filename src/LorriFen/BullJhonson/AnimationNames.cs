/*
 * Collects, as compile-time string constants, the names of the animation sequences the game plays,
 * split into a player region and an enemy region. Each value has to match a sequence name
 * character for character, and similar actions are spelled differently in the two regions. Because
 * these are const, each value is copied into any code that reads it when that code is compiled, so
 * a changed value only takes effect once that code is rebuilt as well.
 */
using System.Collections.Generic;
using UnityEngine;
using GAF.Core;

namespace LorriFen.BullJhonson
{
    public static class AnimationNames
    {
        #region REGION FOR PLAYER
        /// <summary>
        /// Player names put an underscore before a trailing number, as in "damage_1" and "dead_1",
        /// unlike most enemy names below.
        /// </summary>
        public const string RUN = "run";
        public const string ROLL = "roll";
        public const string IDLE = "idle";
        public const string WALK = "walk";
        public const string SLEEP = "sleep";
        public const string AWAKE = "awake";
        public const string SHAKE = "shake";
        public const string RUN_DASH = "run_dash";
        public const string WALK_BACK = "walk_back";
        /// <summary>
        /// Wall, dash, jump, flip and crouch actions are split into start and end parts, and the
        /// wall ones also have an idle part between them.
        /// </summary>
        public const string RUN_WALL_START = "run_wall_start";
        public const string RUN_WALL_END = "run_wall_end";
        public const string RUN_WALL_IDLE = "run_wall_idle";
        public const string HEAR_WALL_START = "hear_wall_start";
        public const string HEAR_WALL_IDLE = "hear_wall_idle";
        public const string HEAR_WALL_END = "hear_wall_end";
        /// <summary>
        /// The five combo steps follow the COMBO_ATTACK prefix with a step number added.
        /// </summary>
        public const string ATTACK_1 = "combo_attack_1";
        public const string ATTACK_2 = "combo_attack_2";
        public const string ATTACK_3 = "combo_attack_3";
        public const string ATTACK_4 = "combo_attack_4";
        public const string ATTACK_5 = "combo_attack_5";
        /// <summary>
        /// A prefix, not a full name: adding a step number gives a step's name, e.g.
        /// "combo_attack_" + 3 gives "combo_attack_3", the value of ATTACK_3. Only steps 1 to 5
        /// have matching constants here.
        /// </summary>
        public const string COMBO_ATTACK = "combo_attack_";
        public const string DASH_START = "dash_start";
        public const string DASH_END = "dash_end";
        public const string JUMP_RUN_END = "jump_run_end";
        public const string FLIP_IDLE_END = "flip_idle_end";
        public const string JUMP_IDLE_END = "jump_idle_end";
        public const string JUMP_RUN_START = "jump_run_start";
        public const string JUMP_IDLE_START = "jump_idle_start";
        public const string FLIP_IDLE_START = "flip_idle_start";
        public const string GRAB = "grab";
        public const string GRAB_IDLE = "grab_idle";
        /// <summary>
        /// The fighter numbers 1 to 3 in these grab names match the three BULL_FIGHTER members of
        /// EnemyType, and each fighter has three grab attacks.
        /// </summary>
        public const string GRAB_FIGHTER1 = "grab_fighter_1";
        public const string GRAB_FIGHTER2 = "grab_fighter_2";
        public const string GRAB_FIGHTER3 = "grab_fighter_3";
        public const string GRAB_FIGHTER1_ATTACK_1 = "grab_fighter_1_attack_1";
        public const string GRAB_FIGHTER1_ATTACK_2 = "grab_fighter_1_attack_2";
        public const string GRAB_FIGHTER1_ATTACK_3 = "grab_fighter_1_attack_3";
        public const string GRAB_FIGHTER2_ATTACK_1 = "grab_fighter_2_attack_1";
        public const string GRAB_FIGHTER2_ATTACK_2 = "grab_fighter_2_attack_2";
        public const string GRAB_FIGHTER2_ATTACK_3 = "grab_fighter_2_attack_3";
        public const string GRAB_FIGHTER3_ATTACK_1 = "grab_fighter_3_attack_1";
        public const string GRAB_FIGHTER3_ATTACK_2 = "grab_fighter_3_attack_2";
        public const string GRAB_FIGHTER3_ATTACK_3 = "grab_fighter_3_attack_3";
        public const string DEAD_1 = "dead_1";
        public const string DEAD_2 = "dead_2";
        public const string DEAD_3 = "dead_3";
        public const string DAMAGE_1 = "damage_1";
        public const string DAMAGE_2 = "damage_2";
        public const string DAMAGE_BACK_1 = "damage_back_1";
        public const string DAMAGE_BACK_2 = "damage_back_2";
        public const string CROUCH_END = "crouch_end";
        public const string CROUCH_IDLE = "crouch_idle";
        public const string CROUCH_WALK = "crouch_walk";
        public const string CROUCH_START = "crouch_start";
        public const string CROUCH_FLIP_END = "crouch_flip_end";
        public const string CROUCH_FLIP_START = "crouch_flip_start";
        public const string IDLE_BACK = "idle_back";
        public const string IDLE_FRONT = "idle_front";
        public const string RUN_START = "run_start";
        #endregion

        #region REGION FOR ENEMIES
        /// <summary>
        /// Enemy names leave out the underscore before the number, so "damage1" here is a different
        /// name from the player's "damage_1".
        /// </summary>
        public const string ENEMY_DAMAGE_1 = "damage1";
        public const string ENEMY_DAMAGE_2 = "damage2";
        public const string DAMAGE_STRONG_1 = "damage_strong1";
        public const string DAMAGE_STRONG_2 = "damage_strong2";
        public const string FLIP_IDLE_FRONT = "flip_idle_front";
        public const string IDLE_FRONT_TO_BACK = "idle_front_to_back";
        public const string ENEMY_FALLING = "falling";
        public const string ENEMY_LANDING = "landing";
        public const string ENEMY_SHORT_ATTACK = "attack_short";
        public const string ENEMY_MEDIUM_ATTACK = "attack_medium";
        public const string ENEMY_LONG_ATTACK = "attack_long";
        public const string ENEMY_DEAD_ROLLING_1 = "dead_rolling_1";
        public const string ENEMY_DYING_ROLLING_1 = "dying_rolling_1";
        public const string ENEMY_DYING_HEADLESS_1 = "dying_headless_1";
        public const string GRAB_RELEASE = "grab_release";
        public const string ENEMY_FATALITY_1_DEAD = "fatality_1_dead";
        public const string ENEMY_FATALITY_3_DEAD = "fatality_3_dead";
        public const string GET_UP_1 = "get_up1";
        public const string GET_UP_2 = "get_up2";
        public const string ENEMY_DEFY = "defy";
        public const string ENEMY_JOKE_1 = "joke1";
        public const string ENEMY_JOKE_2 = "joke2";
        public const string ENEMY_DODGE_FRONT = "dodge_front";
        /// <summary>
        /// The value ends in "1", although the constant's name has no number.
        /// </summary>
        public const string ENEMY_DODGE_BACK = "dodge_back1";
        public const string BOX_FALLING = "box_falling";
        public const string BOX_DESTROYING = "box_destroying";
        public const string BLOOD_1 = "blood_splash1";
        public const string BLOOD_2 = "blood_splash2";
        /// <summary>
        /// Holds the literal text "none", not an empty string.
        /// </summary>
        public const string NONE = "none";
        #endregion

        private static List<string> _list;
    }
}
