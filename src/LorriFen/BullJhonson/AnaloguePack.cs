using UnityEngine;
using System.Collections.Generic;

namespace LorriFen.BullJhonson
{
	public static class AnaloguePack 
	{
	    /// <summary>
	    /// Builds the packs on first use; an unknown name returns null, so callers must handle a
	    /// missing pack.
	    /// </summary>
	    public static List<string> getPackName(string namePack)
	    {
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
	    /// Each pack is the ordered direction sequence for one combo; CIRCULAR is the circling loop
	    /// that QuickTime walks through.
	    /// </summary>
	    static void setting(){
	        _pack1.Add(Directions.UP);
			_pack1.Add(Directions.LEFT);
			_pack1.Add(Directions.DOWN);
			_pack1.Add(Directions.RIGHT);
			
			_pack2.Add(Directions.UP);
			_pack2.Add(Directions.RIGHT);
			_pack2.Add(Directions.DOWN);
			_pack2.Add(Directions.LEFT);
			_pack2.Add(Directions.UP);
			_pack2.Add(Directions.DOWN);
			
			_pack3.Add(Directions.UP);
			_pack3.Add(Directions.RIGHT);
			_pack3.Add(Directions.DOWN);
			_pack3.Add(Directions.UP);
			
			_pack4.Add(Directions.UP);
			_pack4.Add(Directions.RIGHT);
			_pack4.Add(Directions.DOWN);
			_pack4.Add(Directions.LEFT);
			_pack4.Add(Directions.RIGHT);
			
			_pack5.Add(Directions.LEFT);
			_pack5.Add(Directions.RIGHT);
	        
	        _listPacks = new Dictionary<string, List<string>>();
			_listPacks.Add(CIRCULAR, _pack1);
			_listPacks.Add(FATALITY_1, _pack2);
			_listPacks.Add(FATALITY_2, _pack3);
			_listPacks.Add(FATALITY_3, _pack4);
			_listPacks.Add(BREAK_WALL, _pack5);
			_initialized = true;
	    }
	    
	    /// <summary>
	    /// Built lazily; setting runs once, since a second run would append to the packs again and
	    /// the dictionary would throw on duplicate keys.
	    /// </summary>
	    static Dictionary<string, List<string>> _listPacks;
	    static bool _initialized = false;
		public const string NOT_FOUND = "none";
		public const string CIRCULAR = "circular";
		public const string BREAK_WALL = "break_wall";
		public const string FATALITY_1 = "fatality_1";
		public const string FATALITY_2 = "fatality_2";
		public const string FATALITY_3 = "fatality_3";
		
		static List<string> _pack1 = new List<string>();
		static List<string> _pack2 = new List<string>();
		static List<string> _pack3 = new List<string>();
		static List<string> _pack4 = new List<string>();
		static List<string> _pack5 = new List<string>();
	}
}
