/*
 * Fires elevator Animator triggers gated by canMove. Go is sent only while layer 0 is in one of
 * the two waiting states.
 */
using UnityEngine;
using DG.Tweening;

public class Elevator : MonoBehaviour {

    public bool canMove;
    public Animator elevatorAnimator;

	void Start () {
        StopSeq ();
	}

    public void PlaySeq(){
        canMove = true;
        elevatorAnimator.SetTrigger ("Play");
    }

    public void StopSeq(){
        canMove = false;
        elevatorAnimator.SetTrigger ("Stop");
    }

    public void MoveElevator(){

        if (!canMove) {
            return;
        }

        // A Go request made while the elevator is not in a waiting state is dropped, not queued.
        if (!elevatorAnimator.GetCurrentAnimatorStateInfo (0).IsName("ElevatorWaiting")&&
            !elevatorAnimator.GetCurrentAnimatorStateInfo (0).IsName("ElevatorWaitingDown")) {
            return;
        }

        elevatorAnimator.SetTrigger ("Go");

    }
	
}
