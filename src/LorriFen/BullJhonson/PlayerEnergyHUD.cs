using UnityEngine;

namespace LorriFen.BullJhonson
{
	public class PlayerEnergyHUD : MonoBehaviour
	{
		Player _player;
		Transform _energyBar;
		float _initialPosition;
		float _initialScale;
		
		/// <summary>
		/// Child index 1 must be the bar; its starting x scale is taken as the width for full
		/// health.
		/// </summary>
		public void initialize(Player player){
			_player = player;
			_energyBar = transform.GetChild(1);
			_initialPosition = _energyBar.localPosition.x;
			_initialScale = _energyBar.localScale.x;
			
			_player.playerHurtEvent += updateEnergyBarScale;
			_player.playerDeathEvent += updateEnergyBar; 
			
			updateEnergyBarScale();
		}
		
		public void updateEnergyBar(){
			updateEnergyBarScale();
		}
		
		private void updateEnergyBarScale(int damage=0){
			Vector3 scale = _energyBar.localScale;
			// Full scale maps to health 100, so each point is a hundredth of the bar: with scale 2,
			// health 50 gives 1.
			scale.x = _player.health * (_initialScale / 100);
			_energyBar.localScale = scale;

		}
	}
}
