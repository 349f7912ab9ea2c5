/*
 * Idle behaviour for a criminal NPC. It walks around by delegating to a
 * WalkingOnSideWalkAIBehaviour. Every _searchIntervalTime seconds it either picks a driverless car
 * within _radius to run to and enter, about half the time, or looks for the nearest standard NPC
 * to attack. While a car is chosen, walking is suspended, and once seated the behaviour does
 * nothing. Starting an attack marks the character on the map with a small red indicator.
 */
using UnityEngine;
using UnityStandardAssets.Characters.ThirdPerson;

namespace CharacterAIBehaviour.OnFixedUpdate{
	public class CriminalNeutralStateAIBehaviour : AIBehaviour{
		private Transform _carForSit = null;
		private CarSeatsSystem _carForSitSeatSystem = null;
		private AIBehaviour _aiForWalking;
		private float _searchTime;
		private const float _radius = 30;
		private float _searchIntervalTime = 10;

		public CriminalNeutralStateAIBehaviour(AICharacter character):base(character){
			_searchTime = Time.time + _searchIntervalTime;
			_aiForWalking = new WalkingOnSideWalkAIBehaviour(_characterAI);
		}
		public override void OnFixedUpdate(){
			if(_characterController.SitInCarController != null){//sit
				return ;
			}
			if(_carForSit != null){//seek car for sit 
				// Another driver took the car, so the choice is dropped and walking resumes on the
				// next step.
				if(_carForSitSeatSystem.HumanDriver){//car is buzy
					_carForSit = null;
					return;
				}
				// Beyond 8 units the character runs toward the car; once closer it gets in.
				if(Vector3.Distance(_carForSit.position,  _transform.position) > 8){
					_characterAI.FollowPoint = _carForSit.position;
					_characterAI.CurrentSpeed = _characterAI.runSpeed;
				}else{
					_characterController.SitInCar(_carForSit,false);
				}
				return ;
			}
			_aiForWalking.OnFixedUpdate();
			if(Time.time > _searchTime){
				_searchTime = Time.time + _searchIntervalTime;
				// If no car is found, control falls through to the attack search in the same step.
				if(Random.value > 0.5f){//seek car for sit 
					_carForSit = SearchEmptyCar();
					if(_carForSit){
						_carForSitSeatSystem = _carForSit.GetComponentInChildren<CarSeatsSystem>();
						return;
					}
				}
				SearchTargetForAttack();
			}
		}

		/// <summary>
		/// Picks the nearest StandartNPC within _radius. Characters sitting in cars count only when
		/// this character holds a ranged weapon with bullets. The map marker is added only if none
		/// exists yet.
		/// </summary>
		private  void SearchTargetForAttack(){
			GTAThirdPersonCharacter[] characters = GameObject.FindObjectsOfType<GTAThirdPersonCharacter>();
			Transform target = null;
			bool isArmed =HasRangedWeapon();
			foreach(GTAThirdPersonCharacter character in characters){
				float dist = Vector3.Distance(_transform.position,character.transform.position);
				if(dist > _radius){
					continue;
				}
				if(character.characterFraction != CharacterFraction.StandartNPC ){	
					continue;
				}
				if(character.SitInCarController != null){
					if(!isArmed){
						continue;
					}
				}
				if(target== null){
					target = character.transform;
				}else if(dist < Vector3.Distance(_transform.position, target.position)){
					target = character.transform;
				}
			}
			if(target){
				_characterAI.Attack(target);
				if(_transform.GetComponent<IndicateObjOnMap>() == null){
					IndicateObjOnMap ind = _transform.gameObject.AddComponent<IndicateObjOnMap>();
					ind.Color = Color.red;
					ind.Scale = Vector3.one * 0.3f;
				}
			}
		}

		/// <summary>
		/// Checks automatic, shotgun, pistol and rocketgun in that order. It is true as soon as one
		/// is owned with more than zero bullets.
		/// </summary>
		private bool HasRangedWeapon(){
			Inventory characterInventory = _transform.GetComponent<Inventory> ();
			Weapon.WeaponID weaponId = Weapon.WeaponID.noWeapon;
			if (weaponId == Weapon.WeaponID.noWeapon) {
				weaponId = CheckWeapon (Weapon.WeaponID.automatic, characterInventory);
			}
			if (weaponId == Weapon.WeaponID.noWeapon) {
				weaponId = CheckWeapon (Weapon.WeaponID.shotgun, characterInventory);
			}
			if (weaponId == Weapon.WeaponID.noWeapon) {
				weaponId = CheckWeapon (Weapon.WeaponID.pistol, characterInventory);
			}
			if (weaponId == Weapon.WeaponID.noWeapon) {
				weaponId = CheckWeapon (Weapon.WeaponID.rocketgun, characterInventory);
			}
			if (weaponId != Weapon.WeaponID.noWeapon) {
				return true;
			}
			return false;
		}

		private Weapon.WeaponID CheckWeapon(Weapon.WeaponID weapon, Inventory _inventar){
			if(_inventar.HasWeapon(weapon) && _inventar.BulletsCount(weapon) > 0){
				return weapon;
			}
			return Weapon.WeaponID.noWeapon;
		}

		/// <summary>
		/// Returns the root of the first driverless car closer than _radius in FindObjectsOfType
		/// order, which is not necessarily the nearest one.
		/// </summary>
		private Transform SearchEmptyCar(){
			CarSeatsSystem[] cars = GameObject.FindObjectsOfType<CarSeatsSystem>();
			foreach(CarSeatsSystem car in cars){
				if(car.HumanDriver != null){//car is buzy
					continue;
				}
				if(Vector3.Distance(_transform.position, car.transform.position) < _radius){
					return car.transform.root;
				}
			}
			return null;
		}

	}
}
