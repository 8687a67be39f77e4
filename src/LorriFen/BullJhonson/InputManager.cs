/*
 * Reads the movement and right-stick axes each frame and turns button events into calls on three
 * name-to-action maps: press, hold and release. Each call passes a gate: the button must be in
 * listActiveButtons or canPress must be true, so activedOneButton can lock input to a single
 * button. Press times are stored between press and release so getTimePress can report how long a
 * button has been held.
 */
using UnityEngine;
using System.Collections.Generic;

namespace LorriFen.BullJhonson
{
	public class InputManager : MonoBehaviour
	{
		/// <summary>
		/// These names serve both as map keys and as the Unity input button names polled in Update.
		/// </summary>
		public const string JUMP = "Jump";
		public const string DOWN = "Down";
		public const string GRAB = "Grab";
		public const string ATTACK = "Attack";
		public const string SPEED_UP = "SpeedUp";
		public const string ACTIVATOR = "Activator";
		public const string DASH = "Dash";
		
		float _axisX;
		float _axisY;
		float _axisZX;
		float _axisZY;
		List<string> _listActiveButtons;
		System.Action<string> _cbExecuteCombo;
		System.Action<string> _cbCancelCombo;
		bool _canPress = true;
		/// <summary>
		/// Public fields, so they can be assigned directly; the matching properties create an empty
		/// map when they are null.
		/// </summary>
		public Dictionary<string, System.Action> _listReleaseAction;
		public Dictionary<string, System.Action> _listPressAction;
		public Dictionary<string, System.Action> _listPressAndHoldAction;
		
		List<string> _listActivesCombo;
		Dictionary<string, float> _listTimePressed;
		
		void Start()
		{
			// Created in Start, which Unity runs before the first Update that uses it.
			_listTimePressed = new Dictionary<string, float>();
		}
		
		void Update()
		{
		    
			_axisY = Input.GetAxis("Vertical");
			_axisX = Input.GetAxis("Horizontal");
			// The Z axes are what Control and QuickTime read to get stick directions.
			_axisZX = Input.GetAxis("HorizontalZ");
			_axisZY = Input.GetAxis("VerticalZ");
		    
		    // Press stamps the time before running the action, so a press callback reading
		    // getTimePress gets 0.
		    if(Input.GetButtonDown(InputManager.SPEED_UP)){
		        addTime(_listTimePressed, SPEED_UP);
		        executePressAction(listPressAction, SPEED_UP);
		    }
		    
		    if(Input.GetButtonDown(InputManager.JUMP)){
		        addTime(_listTimePressed, JUMP);
		        executePressAction(listPressAction, JUMP);
		    }
		    
		    if(Input.GetButtonDown(InputManager.DOWN)){
		        addTime(_listTimePressed, DOWN);
		        executePressAction(listPressAction, DOWN);
		    }
		    
		    if(Input.GetButtonDown(InputManager.GRAB)){
		        addTime(_listTimePressed, GRAB);
		        executePressAction(listPressAction, GRAB);
		    }
		    
		    if(Input.GetButtonDown(InputManager.DASH)){
		        addTime(_listTimePressed, DASH);
		        executePressAction(listPressAction, DASH);
		    }
		    
		    
		    // presiona y sostiene
		    if(Input.GetButton(InputManager.SPEED_UP)){
		        // Hold actions run on every frame the button is down, including the press frame,
		        // after its press action.
		        executePressAction(listPressAndHoldAction, SPEED_UP);
		    }
		    
		    if(Input.GetButton(InputManager.JUMP)){
		        executePressAction(listPressAndHoldAction, JUMP);
		    }
		    
		    if(Input.GetButton(InputManager.DOWN)){
		        executePressAction(listPressAndHoldAction, DOWN);
		    }
		    
		    
		    
		    // suelta
		    if(Input.GetButtonUp(InputManager.SPEED_UP)){
		        // The release action runs before the time entry is removed, so it can still read
		        // how long the button was held.
		        executePressAction(listReleaseAction, SPEED_UP);
		        removeTime(_listTimePressed, SPEED_UP);
		    }
		    
		    if(Input.GetButtonUp(InputManager.JUMP)){
		        executePressAction(listReleaseAction, JUMP);
		        removeTime(_listTimePressed, JUMP);
		    }
		    
		    if(Input.GetButtonUp(InputManager.ATTACK)){
		        executePressAction(listReleaseAction, ATTACK);
		        removeTime(_listTimePressed, ATTACK);
		    }
		    
		    if(Input.GetButtonUp(InputManager.DOWN)){
		        executePressAction(listReleaseAction, DOWN);
		        removeTime(_listTimePressed, DOWN);
		    }
		    
		    if(Input.GetButtonUp(InputManager.GRAB)){
		        executePressAction(listReleaseAction, GRAB);
		        removeTime(_listTimePressed, GRAB);
		    }
		    
		    if(Input.GetButtonUp(InputManager.ACTIVATOR)){
		    	Debug.Log("Se ha presionado el boton de activacion de eventos. _canPress: !!!!" + _canPress);
		        executePressAction(listReleaseAction, ACTIVATOR);
		        removeTime(_listTimePressed, ACTIVATOR);
		    }
		}
		
		void executePressAction(Dictionary<string, System.Action> list, string btnName){
		    Debug.Log("<color=yellow>Boton Name: " + btnName +"</color>");
			Debug.Log("<color=yellow>Can Press: " + _canPress +"</color>");
			Debug.Log("<color=yellow>Existe BTN: " + listActiveButtons.Contains(btnName) +"</color>");
		    // A button with no entry in the map is ignored.
		    if(list.ContainsKey(btnName)){
		        if(listActiveButtons.Contains(btnName) || _canPress){
		            list[btnName].Invoke();
		        }
		    }
		}
		
		void addTime(Dictionary<string, float> list, string btnName)
		{
		    // An existing stamp is kept, so the first press time stands until removeTime clears
		    // it.
		    if(!list.ContainsKey(btnName))
		        list.Add(btnName, Time.time);
		}
		
		void removeTime(Dictionary<string, float> list, string btnName)
		{
		    if(list.ContainsKey(btnName))
		        list.Remove(btnName);
		}
		
		public float getTimePress(string btnName)
		{
		    if(_listTimePressed.ContainsKey(btnName))
		    {
		        // Example: pressed at 3.0 s and read at 4.5 s gives 1.5; a button with no stamp
		        // gives 0.
		        return Time.time - _listTimePressed[btnName];
		    }
		    
		    return 0;
		}
		

		public float axisX
		{
			get{ return _axisX; }
		}
		
		public float axisY
		{
			get{ return _axisY; }
		}
		
		public Dictionary<string, System.Action> listReleaseAction
		{
			get{
			    if(_listReleaseAction == null)
			        return _listReleaseAction = new Dictionary<string, System.Action>();
			    
			    return _listReleaseAction; 
			}
		}
		
		public Dictionary<string, System.Action> listPressAction
		{
			get{ 
			    if(_listPressAction == null)
			        return _listPressAction = new Dictionary<string, System.Action>();
			    
			    return _listPressAction; 
			}
		}
		
		public Dictionary<string, System.Action> listPressAndHoldAction
		{
			get{ 
			    if(_listPressAndHoldAction == null)
			        return _listPressAndHoldAction = new Dictionary<string, System.Action>();
			    
			    return _listPressAndHoldAction; 
			}
		}
		
		/// <summary>
		/// Adds without clearing or checking duplicates; listed buttons pass the gate even while
		/// canPress is false.
		/// </summary>
		public void setActiveButtonException(string btnName)
		{
		    listActiveButtons.Add(btnName);
		}
		
		public List<string> listActiveButtons
		{
			get{ 
			    if(_listActiveButtons == null)
			        return _listActiveButtons = new List<string>();
			    
			    return _listActiveButtons; 
			}
		}
		
		public bool canPress
		{
			get{ return _canPress; }
			set{ _canPress = value; }
		}
		
		/// <summary>
		/// Only name can fire until canPress is set true again, and it stays in the list after
		/// that.
		/// </summary>
		public void activedOneButton(string name)
		{
		    canPress = false;
		    listActiveButtons.Clear();
		    listActiveButtons.Add(name);
		}

		public float axisZX
		{
			get{ return _axisZX; }
		}
		
		public float axisZY
		{
			get{ return _axisZY; }
		   	// Update overwrites this from the input axis each frame, so a set value lasts only
		   	// until the next Update.
		   	set{ _axisZY = value; }
		}
		
		
		public System.Action<string> cbExecuteCombo
		{
			get{ return _cbExecuteCombo; }
			set{ _cbExecuteCombo = value; }
		}
		
		public System.Action<string> cbCancelCombo
		{
			get{ return _cbCancelCombo; }
			set{ _cbCancelCombo = value; }
		}
	}
}
