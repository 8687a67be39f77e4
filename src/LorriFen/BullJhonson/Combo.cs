/*
 * Bundles a combo's name with the callbacks to run when it is performed or cancelled.
 */
using UnityEngine;

namespace LorriFen.BullJhonson
{
	public class Combo
	{
	    public string type;
	    public System.Action<string> execute;
	    public System.Action<string> cancel;
	    
	    public Combo(string nameTemp, System.Action<string> executeTemp, System.Action<string> cancelTemp){
	        type = nameTemp;
	        execute = executeTemp;
	        cancel = cancelTemp;
	    }
	}
}
