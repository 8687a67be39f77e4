/*
 * Plays one GAF movie clip at a time, chosen from the clips on this object's children and keyed by
 * the part of each child's name after its first underscore. play and playRepeat hide every other
 * active clip, show the chosen one and pick up any Transition registered under that name. Each
 * Update fires that transition's callback once its frame is reached. For clips in Once wrap mode,
 * it reports completion through eventCompleted at the last frame and clears the current clip. A
 * play call with canCut false blocks later play calls until that clip completes.
 */
using System;
using GAF;
using System.Collections.Generic;
using GAF.Core;
using GAFInternal.Core;
using UnityEngine;

namespace LorriFen.BullJhonson{

public class AnimationManager : MonoBehaviour{

	private bool _isTriggerExecuted = false;
	private Action<string> _eventCompleted;
	private GAFMovieClip _currentAnimation;
	private Dictionary<string,Transition> _listTransitions;
	private Dictionary<string,GAFMovieClip> _listAnimations;
	private Transition _currentTransition;
	private string _currentAnimationName;
	
	private bool _canCut = true;
	
	/// <summary>
	/// The transitions dictionary is only created when null, so transitions added through
	/// setTransition before Awake are kept. Clips are hidden as they are indexed, and for a
	/// duplicate name the first clip wins.
	/// </summary>
	private void Awake(){	
		_listAnimations = new Dictionary<string,GAFMovieClip>();
		if(_listTransitions == null){
			_listTransitions = new Dictionary<string,Transition>();
		}
		
		foreach (Transform child in transform) 
		{	
			GAFMovieClip movie = child.GetComponent<GAFMovieClip>();
			if( movie != null ){
				movie.gameObject.SetActive( false );
				
				string animationName = getName(movie);
				
				Log.traceE("AnimationManager.Awake Name:" + animationName );
				if(!_listAnimations.ContainsKey(animationName)){
					_listAnimations.Add( getName(movie) , movie );
				}
			}
		}	
	}
	
	
	public void playRepeat(string name){
		if(!_listAnimations.ContainsKey(name)){
			Debug.LogError("No se encontro en el prefab animacion con nombre: " + name);	
		}
		
		if( _listAnimations.ContainsKey(name)){
			_currentTransition = null;
			_isTriggerExecuted = false;
			stopAll();
			_currentAnimationName = name;
			_currentAnimation = _listAnimations[name];
			setTransition( name );
			_currentAnimation.gameObject.SetActive(true);
			_currentAnimation.play();
		}
	}
	
	/// <summary>
	/// Asking for the clip that is already current does nothing, so it is not restarted; playRepeat
	/// skips both this check and the canCut gate.
	/// </summary>
	public void play(string name ,bool canCut = true ){
		if(!_canCut){
			return;
		}
		
		
		if(!_listAnimations.ContainsKey(name)){
			Debug.LogError("No se encontro en el prefab animacion con nombre: " + name);	
		}
		
		if( _listAnimations.ContainsKey(name) && getName(_currentAnimation) != name ){
			_currentTransition = null;
			_isTriggerExecuted = false;
			_canCut = canCut;
			stopAll();
			_currentAnimationName = name;
			_currentAnimation = _listAnimations[name];
			setTransition( name );
			_currentAnimation.gameObject.SetActive(true);
			_currentAnimation.play();
		}
	}
	
	public void stop(){
		if( _currentAnimation != null){
			_currentAnimation.stop();
		}
	}
	
	private void setTransition( string name ){
		if( _listTransitions.ContainsKey(name)){
			Log.traceE("AnimationManager.setTransition Execute: " + name);
			_currentTransition = _listTransitions[name];
		}else{
			_currentTransition = null;
		}
	}
	
	/// <summary>
	/// Splits only at the first underscore, so "Hero_run_fast" gives "run_fast"; every child clip
	/// name must contain an underscore.
	/// </summary>
	private string getName(GAFMovieClip movieClip){
		if( movieClip == null ){
			return string.Empty;
		}
		
		string[] text = movieClip.name.Split(new Char[]{'_'}, 2 );
		return text[1];
	}
	
	/// <summary>
	/// Keyed by the transition's current animation name; Dictionary.Add throws if a second
	/// transition uses the same name.
	/// </summary>
	public void setTransition(Transition transition){	
		if(_listTransitions == null){
			_listTransitions = new Dictionary<string, Transition>();	
		}
		
		if( transition != null){
			_listTransitions.Add( transition.currentAnimationName , transition );
		}

	}
	
	public void stopAll(){
		foreach( var anim  in _listAnimations.Values ){
			if(!anim.gameObject.activeSelf)
				continue;
			
			anim.stop();
			anim.gameObject.SetActive(false);
		}
	}
	
	/// <summary>
	/// Attaches to whichever clip is current, so call it after play.
	/// </summary>
	public void addTrigger(Action<IGAFMovieClip> callback, uint numFrame){	
		_currentAnimation.addTrigger( callback , numFrame );
	}
	
	private void Update(){
		if( _currentAnimation == null ){
			return;
		}
		
		uint maxValue = _currentAnimation.getFramesCount();

		// The flag limits the callback to one call per play. Example: with frames 10, it fires on
		// the first Update where the clip is at frame 10 or later.
		if(_currentTransition != null && !_isTriggerExecuted && _currentAnimation.currentFrameNumber >= _currentTransition.frames ){
			_isTriggerExecuted = true;
			_currentTransition.eventTrigger( _currentTransition.currentAnimationName , _currentTransition.nextAnimationName );		
		}
		
		// Completion needs the frame number to equal the frame count on some Update, and only Once
		// mode counts. Clearing the current clip stops these checks until the next play.
		if(_currentAnimation.currentFrameNumber == maxValue && _currentAnimation.getAnimationWrapMode() == GAFWrapMode.Once ){
			Log.traceE("<color=yellow>AnimationManager.Update Termino</color>");
			_canCut = true;
			_currentAnimation = null;
			finishedAnimation( _currentAnimationName );
		}
	}
	
	public string getCurrentAnimationName(){
		return getName(_currentAnimation);
	}
	private void finishedAnimation(string animationName){
		if(_eventCompleted != null){
			_eventCompleted(animationName);	
		}
	}
	
	public Action<string> eventCompleted{
		set{	_eventCompleted = value; }
	}
	

	
	/// <summary>
	/// Tints the current clip red with a colour offset and gives it its own material; a clip must
	/// be current.
	/// </summary>
	public void changeInk(){
		_currentAnimation.settings.animationColorMultiplier = Color.red;
	_currentAnimation.settings.animationColorOffset = new Vector4(1,1,1,0);
		_currentAnimation.settings.hasIndividualMaterial = true;
	}
	
	public uint currentAnimationFrame{
		get{ return _currentAnimation.currentFrameNumber;}
	}
					


	/// <summary>
	/// Forgets the current clip and transition without stopping or hiding the clip, and leaves the
	/// canCut state unchanged.
	/// </summary>
	public void reset(){
		_currentTransition = null;
		_currentAnimation = null;
	}
}


}
