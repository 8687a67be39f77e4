/*
 * Finds which enabled combo a recorded direction list contains. getComboName builds its pattern
 * table from AnaloguePack on first use, then tries each pattern whose name is in the enabled list.
 * It returns the first pattern that checkDirections finds as a run of consecutive entries, or
 * NOT_FOUND. The circular pack is not in the table, so it is never reported.
 */
using UnityEngine;
using System.Collections.Generic;

namespace LorriFen.BullJhonson
{
	public static class ComboNames 
	{
	    
	    /// <summary>
	    /// Patterns are tried in the dictionary's enumeration order and the loop stops at the first
	    /// match, so if two enabled patterns both fit, only one name comes back.
	    /// </summary>
	    public static string getComboName(List<string> listDirections, List<string> _listComboActivables){
	        if(!_initialized){
	            setting();
	        }
	        
	        string comboName = NOT_FOUND;
	        
	        foreach (KeyValuePair<string, List<string>> item in _listCombos)
	        {
	            Debug.Log("<color=yellow>Revisando Combo: " + item.Key + "</color>");
	            Debug.Log("<color=yellow>Contiene Combo: " + _listComboActivables.Contains(item.Key) + "</color>");
	            
	            if(_listComboActivables.Contains(item.Key) && canDoCombo(listDirections, item.Value))
	            {
	                comboName = item.Key;
	                break;
	            }
	        }
	        
	        return comboName;
	    }
	    
	    private static void setting(){
	        _listCombos = new Dictionary<string, List<string>>();
	        _listCombos.Add(AnaloguePack.FATALITY_1, AnaloguePack.getPackName(AnaloguePack.FATALITY_1));
	        _listCombos.Add(AnaloguePack.FATALITY_2, AnaloguePack.getPackName(AnaloguePack.FATALITY_2));
	        _listCombos.Add(AnaloguePack.FATALITY_3, AnaloguePack.getPackName(AnaloguePack.FATALITY_3));
	        _listCombos.Add(AnaloguePack.BREAK_WALL, AnaloguePack.getPackName(AnaloguePack.BREAK_WALL));
	        _initialized = true;
	    }
	    
	    /// <summary>
	    /// Rejects a recording shorter than the pattern before any matching; only UnityException is
	    /// caught, others reach the caller.
	    /// </summary>
	    static bool canDoCombo(List<string> listToCompare, List<string> originalList){
	        try
	        {
	            if(listToCompare.Count >= originalList.Count){
	               return checkDirections(listToCompare, originalList, 0);
	            }
	            
	            return false;
	        }
	        catch (UnityException n)
	        {
	            Debug.Log(("Ha ocurrido un error: " + n));
	        }
	        
	        return false;
	    }
	    
		/// <summary>
		/// Steps through the recorded list from index, comparing it to the pattern in order; on a
		/// mismatch it tries again recursively from the entry after the one this try began at.
		/// </summary>
		static bool checkDirections(List<string> listToCompare, List<string> originalList, int index){
		    // Stops once fewer entries remain from index than the pattern holds, which also ends
		    // the recursion.
		    if((listToCompare.Count-index)<originalList.Count)return false;
	        bool pass = false;
			
	        for (int i = 0; i < originalList.Count; i++){
	            // A NEUTRO entry matches any pattern step.
	            if(!(listToCompare[index] == Directions.NEUTRO) && originalList[i] != listToCompare[index]){
	                Debug.Log("<color=orange>ComboNames original: " + originalList[i] + "</color>");
	                Debug.Log("<color=orange>ComboNames registrdo: " + listToCompare[i] + "</color>");
	                Debug.Log("Index: " + index);
	                // index - i is where this try began, so this restarts one entry later. With
	                // pattern LEFT, RIGHT and recording UP, LEFT, RIGHT, the try at 0 fails on UP,
	                // index becomes 1, and the retry matches LEFT then RIGHT and returns true.
	                index = index - i + 1;
	                try
	                {
	                   return checkDirections(listToCompare, originalList, index);
	                }
	                catch (UnityException k)
	                {
	                    Debug.Log(("Ha ocurrido un error: " + k));
	                }
	            }
	            else{
	                pass = true;
	                index++;
	            }
	        }
			// An empty pattern never sets pass, so it never matches.
			return pass;
			
		}
		
		static Dictionary<string, List<string>> _listCombos;
	    static bool _initialized = false;
	    
	    public const string NOT_FOUND = "none";
	}
}
