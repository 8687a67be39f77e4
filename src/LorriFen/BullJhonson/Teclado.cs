/*
 * Reads combos from Unity buttons named after the packs instead of the stick. In single mode, set
 * by init(false), releasing a watched button calls execute with its combo name and resets; the
 * time limit, if set, calls cancel with the first enabled combo. In repeat mode, set up by
 * addQuickTime, each release of the circular button calls the update callback. There, a gap of
 * more than one second cancels with NOT_FOUND, and reaching the duration calls the finished
 * callback with CIRCULAR.
 */
using UnityEngine;
using System.Collections.Generic;

namespace LorriFen.BullJhonson
{
	public class Teclado : AnalogueManager 
	{
	    private string _currentKey;
	    private float _currenTime;
	    /// <summary>
	    /// Longest gap in seconds between button releases in repeat mode.
	    /// </summary>
	    private float _minTime = 1f;
	    System.Action<string> _update;
	    
		// Use this for initialization
		void Start()
		{
		    _listDirections = new List<string>();
			_input = GetComponent<InputManager>();
		}
		
		public override void setting(List<string> activesCombo, System.Action<string> execute, System.Action<string> cancel)
		{
		    resetValues();
		    _execute = execute;
		    _cancel = cancel;
		    
		    _activesCombo = activesCombo;
		    // activesCombo must hold at least one name, as its first entry picks the watched key;
		    // any fatality name selects FATALITY_1.
		    setCurrentKey(activesCombo[0]);
		}
		
		public override void resetValues()
		{
		    Log.traceE("Teclado.ResetValues");
		    _initTime = 0;
		    _listDirections = new List<string>();
		    _isReading = false;
		    _canExecute = false;
		    // A limit of -1 switches the time check off until readAxis sets one; _repeat is left
		    // as it is, since only init sets it.
		    _maxTime = -1;
		}
		
		public override void cancelReading()
		{
		    Debug.Log("Teclado.cancelReading");
		    resetValues();
		    if(_cancel != null)
		        _cancel(AnaloguePack.NOT_FOUND);
		    else
		        Debug.LogError("No se ha asignado callback para ejecutar la cancelacion del combo");
		}
		
		
		public override void readAxis(float maxTime)
		{
		    Debug.Log("Teclado.readAxis");
		    if(!_isReading){
                _maxTime = maxTime;
                // Also starts the gap timer used in repeat mode.
                _currenTime = Time.time;
		        _isReading = true;
		    }
		    else {
		        cancelReading();
		    }
		}
		
		public override void init(bool repeat = false) 
		{
		    Debug.Log("Teclado.init repeat: "+ repeat);
		    _canExecute = true;
		    _repeat = repeat;
		    // Unlike Control, init starts reading by itself.
		    _isReading = true;
		    _initTime = Time.time;
		}
		
		// Update is called once per frame
		void Update()
		{
		    if(!_isReading)return;
		    
		    float timeDiff = Time.time-_currenTime;
		    if(_repeat && timeDiff > _minTime){
		        Debug.Log("<color=yellow>Teclado timeDiff: "+timeDiff+"</color>");
		        cancelReading();
		        return;
		    }
		    
		    checkFatalitiesType();
		    checkCircular();
		    checkBreakWall();
		    
		    if(_canExecute)
            	checkTime();
		}
		
		void checkFatalitiesType()
		{
		    // All three fatality buttons are watched whenever FATALITY_1 is enabled, whatever
		    // _currentKey is; in repeat mode a release only refreshes the gap timer.
		    if(_activesCombo.Contains(AnaloguePack.FATALITY_1))
		    {
		    	if(Input.GetButtonUp(AnaloguePack.FATALITY_1)){
		    		Debug.Log("Execute Fatality 1");
		    		_currenTime = Time.time;
		    		if(!_repeat)
		    		{
		    			Debug.Log("Teclado Action: Fatality");
		    			_currentKey = AnaloguePack.FATALITY_1;
		    			executeAndReset();
		    		}
		    	}
		    	
		    	if(Input.GetButtonUp(AnaloguePack.FATALITY_2)){
		    		Debug.Log("Execute Fatality 2");
		    		_currenTime = Time.time;
		    		if(!_repeat)
		    		{
		    			Debug.Log("Teclado Action: Fatality");
		    			_currentKey = AnaloguePack.FATALITY_2;
		    			executeAndReset();
		    		}
		    	}
		    	
		    	if(Input.GetButtonUp(AnaloguePack.FATALITY_3)){
		    		Debug.Log("Execute Fatality 3");
		    		_currenTime = Time.time;
		    		if(!_repeat)
		    		{
		    			Debug.Log("Teclado Action: Fatality");
		    			_currentKey = AnaloguePack.FATALITY_3;
		    			executeAndReset();
		    		}
		    	}
		    }
		}
		
		void checkCircular()
		{
		    // Fires only when circular is the watched key.
		    if(Input.GetButtonUp(AnaloguePack.CIRCULAR) && _currentKey == AnaloguePack.CIRCULAR)
		    {
		        Debug.Log("Execute Circular");
		        _currenTime = Time.time;
		        if(!_repeat)
		        {
		            Debug.Log("Teclado Action: CIRCULAR");
		            _currentKey = AnaloguePack.CIRCULAR;
		            executeAndReset();
		        }
		        else
		        {
		            _update(AnaloguePack.CIRCULAR);
		        }
		    }
		}
		
		void checkBreakWall()
		{
		    if(Input.GetButtonUp(AnaloguePack.BREAK_WALL) && _currentKey == AnaloguePack.BREAK_WALL)
		    {
		        Debug.Log("Execute Circular");
		        _currenTime = Time.time;
		        if(!_repeat)
		        {
		            Debug.Log("Teclado Action: BREAK_WALL");
		            _currentKey = AnaloguePack.BREAK_WALL;
		            executeAndReset();
		        }
		        else
		        {
		            _update(AnaloguePack.BREAK_WALL);
		        }
		    }
		}
		
		public override void checkTime(){
		    float diff = Time.time-_initTime;
		    
		    if(_maxTime > 0 && _maxTime < diff){
		        if(_repeat)
		        {
		            _currentKey = AnaloguePack.CIRCULAR;
		            executeAndReset();
		        }
		        else
		        {
		            resetValues();
		            // Unlike cancelReading, this timeout passes the first enabled combo name
		            // instead of NOT_FOUND.
		            _cancel(_activesCombo[0]);
		        }
		    }
		}
		
		private void executeAndReset()
		{
		    // Reset runs before the callback, so the callback may start a new reading.
		    resetValues();
		    _execute(_currentKey);
		}
		
		public override void addQuickTime(string packName, float duration, System.Action<string> finishedQuickTime, System.Action<string> cancelQuickTime, System.Action<string> updateQuickTime)
		{
		    Debug.Log("Teclado.addQuickTime");
		    _update = updateQuickTime;
		    // setting resets first, so readAxis then starts a reading instead of cancelling an
		    // active one. The pack's direction names match no key, so the final setCurrentKey is
		    // what makes circular the watched button.
		    setting(AnaloguePack.getPackName(packName), finishedQuickTime, cancelQuickTime);
		    readAxis(duration);
		    init(true);
		    setCurrentKey(AnaloguePack.CIRCULAR);
		}
		
		public override void cancelQuickTime()
		{
		    // Stops reading without calling any callback.
		    resetValues();
		}
		
		private void setCurrentKey(string name){
		    switch(name)
		    {
		        case AnaloguePack.BREAK_WALL:
		            _currentKey = AnaloguePack.BREAK_WALL;
		        break;
		        
		        case AnaloguePack.CIRCULAR:
		            _currentKey = AnaloguePack.CIRCULAR;
		        break;
		        
		        case AnaloguePack.FATALITY_1:
		        case AnaloguePack.FATALITY_2:
		        case AnaloguePack.FATALITY_3:
		            _currentKey = AnaloguePack.FATALITY_1;
		        break;
		    }
		}
	}
}
