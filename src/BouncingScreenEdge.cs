/*
 * Turns a velocity back toward the screen when a world position, projected through the player's
 * camera, falls outside the screen, while keeping the original speed.
 */
using UnityEngine;

public static class BouncingScreenEdge{
	
	public static Vector3 CheckForScreenEdgeBouncing(Vector3 pos, Vector3 vel){
		Vector2 screenPos = PlayerShip.GetCamera().WorldToScreenPoint(pos);
		if(screenPos.x > 0.0f && screenPos.x < Screen.width && screenPos.y >= 0.0f && screenPos.y <= Screen.height){
			return vel;
		}
		
		Vector3 bouncedV = Vector3.zero;
		if(screenPos.x < 0.0f || screenPos.x > Screen.width){
			// Left of the screen Sign gives -1, so x becomes +|vel.x|; right of it x becomes
			// -|vel.x|.
			bouncedV = new Vector3(-Mathf.Sign(screenPos.x) * Mathf.Abs(vel.x), vel.y, vel.z);
		}else{
			bouncedV = vel;
		}
		if(screenPos.y < 0.0f || screenPos.y > Screen.height){
			bouncedV = new Vector3(bouncedV.x, -Mathf.Sign(screenPos.y) * Mathf.Abs(bouncedV.y), bouncedV.z);
		}
		bouncedV = bouncedV.normalized * vel.magnitude;
		return bouncedV;
	}
	
}
