/*
 * Declares setState overloads for bool, float and int values plus an Animator field; every method
 * body is empty.
 */
using UnityEngine;

namespace LorriFen.BullJhonson
{
public class ManagerState : MonoBehaviour{
	
	private Animator _animator;
	
	void Awake(){

	}
	
	public void setState(string name, bool value){
	}

	public void setState(string name, float value){
	}
	public void setState(string name, int value){
	}


}
}
