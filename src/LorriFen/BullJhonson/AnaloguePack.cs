/*
 * Holds the named direction sequences used for combos and quick-time events, built on the first
 * lookup. getPackName returns the shared list for a name, so a caller that changes the returned
 * list changes the pack for every user; an unknown name gives null.
 */
using UnityEngine;
using System.Collections.Generic;

namespace LorriFen.BullJhonson
{
	public static class AnaloguePack 
	{
	    public static List<string> getPackName(string namePack)
	    {
	        // The packs exist only after the first call, and the flag keeps setting from appending
	        // the directions a second time.
	        if(!_initialized){
	            setting();
	        }
	        foreach (KeyValuePair<string, List<string>> item in _listPacks)
	        {
	            if(item.Key == namePack){
	                return item.Value;
	            }
	        }
	        
	        return null;
	    }
	    
	    /// <summary>
	    /// Fills the static lists in the order a move must be made; for example the circular pack
	    /// is UP, LEFT, DOWN, RIGHT. Dictionary.Add throws on a repeated key, which is one more
	    /// reason this must run once.
	    /// </summary>
	    static void setting(){
	        _circularPack.Add(Directions.UP);
			_circularPack.Add(Directions.LEFT);
			_circularPack.Add(Directions.DOWN);
			_circularPack.Add(Directions.RIGHT);
			
			_fatality1Pack.Add(Directions.UP);
			_fatality1Pack.Add(Directions.RIGHT);
			_fatality1Pack.Add(Directions.DOWN);
			_fatality1Pack.Add(Directions.LEFT);
			_fatality1Pack.Add(Directions.UP);
			_fatality1Pack.Add(Directions.DOWN);
			
			_fatality2Pack.Add(Directions.UP);
			_fatality2Pack.Add(Directions.RIGHT);
			_fatality2Pack.Add(Directions.DOWN);
			_fatality2Pack.Add(Directions.UP);
			
			_fatality3Pack.Add(Directions.UP);
			_fatality3Pack.Add(Directions.RIGHT);
			_fatality3Pack.Add(Directions.DOWN);
			_fatality3Pack.Add(Directions.LEFT);
			_fatality3Pack.Add(Directions.RIGHT);
			
			_breakWallPack.Add(Directions.LEFT);
			_breakWallPack.Add(Directions.RIGHT);
	        
	        _listPacks = new Dictionary<string, List<string>>();
			_listPacks.Add(CIRCULAR, _circularPack);
			_listPacks.Add(FATALITY_1, _fatality1Pack);
			_listPacks.Add(FATALITY_2, _fatality2Pack);
			_listPacks.Add(FATALITY_3, _fatality3Pack);
			_listPacks.Add(BREAK_WALL, _breakWallPack);
			_initialized = true;
	    }
	    
	    static Dictionary<string, List<string>> _listPacks;
	    static bool _initialized = false;
		/// <summary>
		/// Sentinel for no combo; it is not a pack key, so getPackName returns null for it.
		/// </summary>
		public const string NOT_FOUND = "none";
		public const string CIRCULAR = "circular";
		public const string BREAK_WALL = "break_wall";
		public const string FATALITY_1 = "fatality_1";
		public const string FATALITY_2 = "fatality_2";
		public const string FATALITY_3 = "fatality_3";
		
		static List<string> _circularPack = new List<string>();
		static List<string> _fatality1Pack = new List<string>();
		static List<string> _fatality2Pack = new List<string>();
		static List<string> _fatality3Pack = new List<string>();
		static List<string> _breakWallPack = new List<string>();
	}
}
