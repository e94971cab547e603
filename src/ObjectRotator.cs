using UnityEngine;
 
/// <summary>
/// Spins this object while target is assigned. target is only checked, never rotated toward.
/// </summary>
public class ObjectRotator : MonoBehaviour {
	        // Assign in Inspector
	        public  Transform target;
	        public Vector3 speed;
	       
	        //cached reference to this object's transform
	        Transform myTransform;
	        
	        void Awake(){
	               myTransform = transform;
	        }
	 
	       
	        void Update(){
	               //only rotate while a target is assigned
	               if(target != null){
	                       // The angles apply each frame, not per second, so the speed depends on
	                       // frame rate.
	                       myTransform.Rotate(speed);
	               }
	       }
	}
