/*
 * Describes one enemy wave: its index, a start condition parsed case-sensitively into
 * WaveStartCondition, its raw start parameter, and the list of enemies it spawns.
 */
using UnityEngine;
using System.Collections.Generic;

namespace LorriFen.BullJhonson.XMLReader
{    
    public class EnemyWaveData
    {
        public enum WaveStartCondition { KILLED_ALL, KILLED_ONE, EVENT_TRIGGER, }

        public int index;
        public WaveStartCondition startCondition;
        public string startParameter;
        public List<EnemyAppearData> enemiesAppearData;

        public EnemyWaveData(int id, string sc, string sp, List<EnemyAppearData> ead)
        {
            index = id;            
            startCondition = (WaveStartCondition)System.Enum.Parse(typeof(WaveStartCondition), sc, false);
            startParameter = sp;
            // The list is stored by reference, and the reader builds a separate list for each
            // wave.
            enemiesAppearData = ead;
        }
    }
}
