/*
 * Declares the shared state and the overridable steps of a combo reader: configure callbacks and
 * enabled combos, start reading, arm the timer, check time, cancel, and run quick-time events.
 * Every virtual method is empty here; Control and Teclado override them, one with stick input and
 * one with button input.
 */
using UnityEngine;
using System.Collections.Generic;

namespace LorriFen.BullJhonson
{
	public class AnalogueManager : MonoBehaviour
	{
	    /// <summary>
	    /// Time limit in seconds for a reading, measured from _initTime; both readers skip the
	    /// check when it is zero or less.
	    /// </summary>
	    protected float _maxTime;
	    protected float _initTime;
	    protected InputManager _input;
	    protected bool _repeat;
	    protected bool _isReading;
	    protected System.Action<string> _cancel;
	    protected System.Action<string> _execute;
	    protected bool _canExecute;
	    
	    protected List<string> _listDirections;
	    protected List<string> _activesCombo;
		
		// Use this for initialization
		void Start()
		{
		}
		
		public virtual void setting(List<string> activesCombo, System.Action<string> execute, System.Action<string> cancel)
		{
		}
		
		public virtual void resetValues()
		{
		}
		
		public virtual void cancelReading()
		{
		}
		
		public virtual void readAxis(float maxTime)
		{
		}
		
		public virtual void init(bool repeat = false) 
		{
		}
		
		// Update is called once per frame
		void Update()
		{
		}
		
		public virtual void restrictValues(){
		}
		
		public virtual void checkTime(){
		}
		
		public virtual void addQuickTime(string packName, float duration, System.Action<string> finishedQuickTime, System.Action<string> cancelQuickTime, System.Action<string> updateQuickTime)
		{
		}
		
		public virtual void cancelQuickTime()
		{
		}
	}
}
