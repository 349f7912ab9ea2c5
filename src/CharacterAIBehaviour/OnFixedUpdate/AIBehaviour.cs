/*
 * Base class for AI behaviours that run once per physics step. The constructor caches the
 * AICharacter, its transform and the GTAThirdPersonCharacter on the same object. Subclasses
 * override the empty OnFixedUpdate. GetRandomWayPoint gives them a reachable NavMesh point near
 * the character.
 */
using UnityEngine;
using UnityStandardAssets.Characters.ThirdPerson;
using UnityEngine.AI;

namespace CharacterAIBehaviour.OnFixedUpdate{
	public abstract class AIBehaviour {
		protected AICharacter _characterAI;
		protected GTAThirdPersonCharacter _characterController;
		protected Transform _transform;

		public AIBehaviour(AICharacter character){
			_characterAI = character;
			_transform = _characterAI.transform;
			_characterController = _transform.GetComponent<GTAThirdPersonCharacter>();
		}
		public virtual void OnFixedUpdate(){

		}

		/// <summary>
		/// Takes a random offset of up to radius in the XZ plane and snaps it to the NavMesh. It
		/// then returns the last corner of the path to that spot. Vector3.zero means no point was
		/// found.
		/// </summary>
		protected Vector3 GetRandomWayPoint(float radius = 20, int areaMask  = 1){

			Vector2 random2DInCircle = Random.insideUnitCircle;
			Vector3 dirrection = new Vector3(random2DInCircle.x, 0, random2DInCircle.y) * radius;
			dirrection += _transform.position;

			NavMeshHit hit;
			if(NavMesh.SamplePosition(dirrection, out hit, radius, areaMask)){
				NavMeshPath path = new NavMeshPath();
				if(NavMesh.CalculatePath(_transform.position, hit.position , areaMask, path)){
					Vector3 point =  path.corners[path.corners.Length -1];

					if(NavMesh.FindClosestEdge(point, out hit, areaMask)){
						// Corners within 0.5 of an edge are moved one unit along the edge normal.
						if(hit.distance < 0.5f){//sometimes point in the wall that can't be walk
							return hit.position + hit.normal;
						}
					}
					return point;
				}else if(NavMesh.FindClosestEdge(hit.position, out hit, areaMask)){
					return hit.position + hit.normal;
				}
			}
			Debug.Log(_transform.name + ": Cant find Path!");
			return Vector3.zero;
		}
	}
}
