/*
 * Runs a quick-time event in which the right stick must follow a direction pack in a loop.
 * showQuickTime stores the pack and callbacks and init starts the clock. Each frame Update rounds
 * the stick, and every change to a new non-neutral direction must be the pack's next entry, which
 * calls update. A wrong direction, or more than 0.8 s without a valid step, calls cancel; the
 * first correct step after the duration has passed calls finished.
 */
using UnityEngine;
using System.Collections.Generic;

namespace LorriFen.BullJhonson
{	
	public class QuickTime : MonoBehaviour
	{
	    /// <summary>
	    /// Longest gap in seconds allowed between accepted steps; neutral or held input does not
	    /// refresh it.
	    /// </summary>
	    private const float MAX_TIME_WAIT = 0.8f;
	    int _index;
	    float _duration;
	    float _initTime;
	    float _timeWait;
	    string _prevDirection = string.Empty;
	    InputManager _input;
	    bool _isReading;
	    System.Action<string> _cancel;
	    System.Action<string> _update;
	    System.Action<string> _finished;
		System.Collections.Generic.List<string> _activesCombo;
		System.Collections.Generic.List<string> _listAnaloguePack;
		bool _zeroIgnored;
		
		void Start()
		{
			_input = GetComponent<InputManager>();
		}
		
		public void showQuickTime(List<string> listAnaloguePack, float duration, System.Action<string> finished, System.Action<string> cancel, System.Action<string> update)
		{
		    _update = update;
		    _cancel = cancel;
		    _duration = duration;
		    _finished = finished;
		    _listAnaloguePack = listAnaloguePack;
		}
		
		private void resetValues()
		{
		    Log.traceE("QuickTime.ResetValues");
		    _index = 0;
		    _initTime = 0;
		    _timeWait = 0;
		    _isReading = false;
		    _zeroIgnored = false;
		    _prevDirection = string.Empty;
		}
		
		public void init() 
		{
		    Log.traceE("<color=blue>QuickTime.init</color>");
		    _initTime = Time.time;
		    _timeWait = Time.time;
		    _isReading = true;
		}
		
		void Update()
		{
		    if(_input == null || !_isReading)return;
		    
		    // Rounding snaps each axis to -1, 0 or 1, so 0.6 counts fully and 0.4 not at all, and
		    // a full diagonal such as (1, 1) maps to NEUTRO.
		    int x = Mathf.RoundToInt(_input.axisZX);
		    int y = Mathf.RoundToInt(_input.axisZY);
		    string currentDirection = Directions.getDirection(new Vector2(x, y));
		    
		    float timeDiff = Time.time-_timeWait;
		    if(timeDiff > MAX_TIME_WAIT){
		    	cancelQuick();
		    	return;
		    }
		    
		    if(currentDirection!=Directions.NEUTRO)
		        restrictValues(currentDirection);
           
		}
		
		void restrictValues(string currentDirection)
		{
		    Log.traceE("<color=yellow>QuickTime.restrictValues CurrentDirection: "+currentDirection+"</color>");
		    // Holding the same direction is ignored, so it does not advance the pack.
		    if(_prevDirection != currentDirection)
		    {
		    	Log.traceE("<color=yellow>QuickTime.restrictValues PrevDirection: "+_prevDirection+"</color>");
		    	if(!_zeroIgnored){
		    		Log.traceE("<color=lime>QuickTime.restrictValues Restauro Index</color>");
		    		_zeroIgnored = true;
		    		// The first direction picks where in the loop to start: with the circular pack
		    		// UP, LEFT, DOWN, RIGHT, starting on DOWN sets index 2, so RIGHT must follow,
		    		// then UP after the wrap.
		    		_index = _listAnaloguePack.IndexOf(currentDirection);
		    	}
		    	
		    	if(_index == -1){
		    		cancelQuick();
		    		return;
		    	}
		    	
		    	if(_index >= _listAnaloguePack.Count)
		    		_index = 0;
		    	
		    	Log.traceE("<color=orange>QuickTime.restrictValues AnalogueDirection: "+_listAnaloguePack[_index] +"</color>");
		        if(currentDirection == _listAnaloguePack[_index]){
		        	Log.traceE("QuickTime.restrictValues Update");
		            if(_update != null)
		            	_update("Update");
		        }
		        else{
		        	Log.traceE("Cancel");
		            cancelQuick();
		            return;
		        }
		        
		        // Finishing is checked only on an accepted step.
		        if(timeFinished())
		        {
		            resetValues();
		            if(_finished != null)
		                _finished("Finished");
		           
		            return;
		        }
		        
		        _prevDirection = currentDirection;
		       	_timeWait = Time.time;
		        _index++;
		    }
		    
		}
		
		void cancelQuick()
		{
		    Log.traceE("<color=red>QuickTime.cancelQuick Cancel</color>");
		    resetValues();
            if(_cancel != null)
                _cancel("Cancel");
		}
		
		bool timeFinished()
		{
		    float diff = Time.time- _initTime;
		    Log.traceE("QuickTime.timeFinished Time: "+diff); 
		    return (diff > _duration)?true:false;
		}
	}
}
