/*
 * Turns a stick vector into one of five direction names; a negative y reads as UP and a positive y
 * as DOWN.
 */
using UnityEngine;


namespace LorriFen.BullJhonson
{
	public class Directions  
	{
		public static string UP ="UP";
		public static string LEFT ="LEFT";
		public static string DOWN ="DOWN";
		public static string RIGHT ="RIGHT";
		public static string NEUTRO ="NEUTRO";
		
	    public static string getDirection(Vector2 vector){
			// Dead zone is both axes within ±0.5. Diagonals such as (0.8, -0.6) pass no test below
			// and also give NEUTRO.
			if((vector.x >-.5f && vector.x < .5f) && (vector.y >-.5f && vector.y < .5f))
				return NEUTRO;
			
			if((vector.x >-.7f && vector.x < .7f) && vector.y<-.3f)
				return UP;
			
			if((vector.x >-.7f && vector.x < .7f) && vector.y>.3f)
				return DOWN;
				
			if(vector.x<-.3f && (vector.y <.3f && vector.y >-.3f))
				return LEFT;
				
			if(vector.x>.3f && (vector.y <.3f && vector.y >-.3f))
				return RIGHT;
			
				
			return NEUTRO;
	    }
	}
}
