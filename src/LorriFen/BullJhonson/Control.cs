/*
 * Reads combos from the right stick. setting stores the enabled combos and callbacks, readAxis
 * starts recording with a time limit, and init stamps the start time and enables matching; until
 * init runs, Update only records. Each frame a non-neutral stick direction is appended,
 * consecutive repeats are collapsed, and ComboNames is asked for a match, which leads to execute
 * with its name. Running past the limit calls cancel with NOT_FOUND. Quick-time events are handed
 * to a QuickTime component on the same object.
 */
using UnityEngine;
using System.Collections.Generic;

namespace LorriFen.BullJhonson
{
	public class Control : AnalogueManager 
	{
		// Use this for initialization
		void Start()
		{
		    _listDirections = new List<string>();
			// Update does nothing while no InputManager is on this object.
			_input = GetComponent<InputManager>();
		}
		
		public override void setting(List<string> activesCombo, System.Action<string> execute, System.Action<string> cancel)
		{
		    resetValues();
		    _execute = execute;
		    _cancel = cancel;
		    
		    _activesCombo = activesCombo;
		}
		
		public override void resetValues()
		{
		    Log.traceE("AnalogueManager.ResetValues");
		    _initTime = 0;
		    _listDirections = new List<string>();
		    _isReading = false;
		    _canExecute = false;
		}
		
		public override void cancelReading()
		{
		    resetValues();
		    if(_cancel != null)
		        _cancel(AnaloguePack.NOT_FOUND);
		    else
		        Debug.LogError("No se ha asignado callback para ejecutar la cancelacion del combo");
		}
		
		
		public override void readAxis(float maxTime)
		{
		    // A second call while a reading is active cancels it, with the cancel callback, rather
		    // than restarting it.
		    if(!_isReading){
                _maxTime = maxTime;
		        _isReading = true;
		    }
		    else {
		        cancelReading();
		    }
		}
		
		public override void init(bool repaeat = false) 
		{
		    _initTime = Time.time;
		    _canExecute = true;
		}
		
		// Update is called once per frame
		void Update()
		{
		    if(_input == null || !_isReading)return;
		    
		    string direction = Directions.getDirection(new Vector2(_input.axisZX, _input.axisZY));
		    if(direction != Directions.NEUTRO)
		        _listDirections.Add(direction);
		    
		    if(!_canExecute)return;
		    
		    if(_listDirections.Count >0)
		        restrictValues();
            
            // A combo just executed has reset the clock, so the time limit is checked only while
            // a reading is still armed.
            if(_canExecute)
            	checkTime();
		}
		
		/// <summary>
		/// Collapses runs of equal directions so a direction held for several frames counts as one
		/// step: UP, UP, LEFT, LEFT, DOWN becomes UP, LEFT, DOWN. The collapsed list replaces the
		/// recording, so the next frame builds on it.
		/// </summary>
		public override void restrictValues(){
		    List<string> temp = new List<string>();
		    string directionActual = _listDirections[0];
		    temp.Add(directionActual);
		    for(int i=0; i< _listDirections.Count; i++){
		        
		        if(directionActual != _listDirections[i]){
		            temp.Add(_listDirections[i]);
		            directionActual = _listDirections[i];
		        }
		    }
		    
		    _listDirections = temp;
		    string comboName = ComboNames.getComboName(_listDirections, _activesCombo);
		    
		    Log.traceE("<color=green>AnalogueManager.restrictValues ComboName: "+comboName+"</color>");
		    if(comboName != AnaloguePack.NOT_FOUND){
		        _isReading = false;    
		        if(_execute != null)
		        {
		            // Reset comes before the callback, so a callback that starts a new reading is
		            // not wiped afterwards.
		            resetValues();
		            Debug.Log("<color=magenta>VA A EJECUTAR UNA FATALITY</color>");
		            _execute(comboName);
		        }
		        else{
		            Debug.LogError("No se ha asignado callback para ejecutar el combo");
		        }
		    }
		}
		
		public override void checkTime(){
		    float diff = Time.time-_initTime;
		    
		    // Example: init at 10 s with a limit of 2 cancels on the first frame after 12 s.
		    if(_maxTime > 0 && _maxTime < diff){
		        cancelReading();
		    }
		}
		
		public override void cancelQuickTime()
		{
		    resetValues();
		    // The quick time runs in its own component, which is removed so none of its callbacks
		    // come after the cancel.
		    QuickTime result = gameObject.GetComponent<QuickTime>();
		    if(result!=null){
		        Destroy(result);
		    }
		}
		
		public override void addQuickTime(string packName, float duration, System.Action<string> finishedQuickTime, System.Action<string> cancelQuickTime, System.Action<string> updateQuickTime)
		{
		    QuickTime result = gameObject.GetComponent<QuickTime>();
		    if(result!=null){
		        Destroy(result);
		    }
		    
		    // showQuickTime sets the pack and callbacks before init starts the reading.
		    result = gameObject.AddComponent<QuickTime>();
		    result.showQuickTime(AnaloguePack.getPackName(packName), duration, finishedQuickTime, cancelQuickTime, updateQuickTime);
		    result.init();
		}
	}
}
