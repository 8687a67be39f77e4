/*
 * Holds an animation name, the name to follow it, a frame number and a callback. AnimationManager
 * keys transitions by currentAnimationName and, once that frame is reached, calls eventTrigger
 * with both names.
 */
using System;

namespace LorriFen.BullJhonson{
		
		public class Transition{
			
			private uint _frame;
			private Action<string,string> _eventTrigger;
			private string _nextAnimationName;
			private string _currentAnimationName;
			
			
			public Transition( string currentAnimationName, string nextAnimationName, uint frame, Action<string,string> eventTrigger  ){
				_frame = frame;
				_eventTrigger = eventTrigger;
				_nextAnimationName = nextAnimationName;
				_currentAnimationName = currentAnimationName;
			}
			
			public Action<string,string> eventTrigger { get{ return _eventTrigger; } }
			public string nextAnimationName{ get{ return _nextAnimationName; }}
			public uint frames { get{ return _frame; }}
			public string currentAnimationName { get{ return _currentAnimationName; }}
		}
}
